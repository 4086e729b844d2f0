// Plain stand-in for the BepInEx mod loader: only what Plugin.cs uses. The real loader replaces it.
using System;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { }
    }

    public class BaseUnityPlugin
    {
        protected Logging.ManualLogSource Logger { get; } = new();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public void LogWarning(object data) => Console.WriteLine("[Warning] " + data);
    }
}
