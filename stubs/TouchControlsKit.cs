// Stand-in for Touch Controls Kit (TouchControlsKit.TCKInput): the on-screen joysticks and pads.
// An axis gives the value set for it, as a finger on the control would, and 0 while disabled.
using System.Collections.Generic;

namespace TouchControlsKit {
    public static class TCKInput {
        static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        static readonly HashSet<string> disabled = new HashSet<string>();

        public static float GetAxis(string controllerName, string axisName) {
            string key = controllerName + "/" + axisName;
            return !disabled.Contains(key) && values.TryGetValue(key, out float value) ? value : 0;
        }

        public static void SetAxisEnable(string controllerName, string axisName, bool value) {
            if (value) disabled.Remove(controllerName + "/" + axisName);
            else disabled.Add(controllerName + "/" + axisName);
        }

        /// <summary>Stand-in only: what the player's finger does to the control.</summary>
        public static void SetAxis(string controllerName, string axisName, float value) {
            values[controllerName + "/" + axisName] = value;
        }

        internal static void Clear() {
            values.Clear();
            disabled.Clear();
        }
    }
}
