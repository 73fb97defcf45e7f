// Stand-in for UnityEngine.KeyCode: the keys the game reads (Escape is Android's back button).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
