// Stand-in for the Fabric Answers analytics plug-in: an analytics service that cannot be had here;
// it takes the game's calls and records nothing.
using System.Collections.Generic;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogLevelStart(string levelName, Dictionary<string, object> customAttributes = null) { }
        public static void LogLevelEnd(string levelName, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null) { }
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) { }
    }
}
