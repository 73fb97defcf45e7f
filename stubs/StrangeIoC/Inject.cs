// Stand-in for StrangeIoC's [Inject] attribute (global namespace, as in Strange): marks a property the injector sets, optionally by name.
using System;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class Inject : Attribute
{
    public Inject()
    {
    }

    public object name { get; set; }
}
