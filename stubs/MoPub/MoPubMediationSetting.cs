// Stand-in for MoPub's mediation settings: network settings passed with an ad request (unused by the stand-in).
using System.Collections.Generic;

public class MoPubMediationSetting : Dictionary<string, object>
{
}
