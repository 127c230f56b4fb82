/*
 * Holds the single settings record. init switches the proxy to single-object mode.
 */
using UnityEngine;
using model.data;

namespace model
{
    public class SettingsProxy : BaseProxy<Settings>
    {
        public SettingsProxy() { }

        public override string name { get { return "settings"; } }

        /// <summary>
        /// Adds the seconds since app start, truncated, to the stored time: time 1000 with
        /// realtimeSinceStartup 42.7 gives 1042.
        /// </summary>
        public int serverTime { get { return dataSingle.time + (int)Time.realtimeSinceStartup; } }
        public Settings data { get { return dataSingle; } }

        public void init()
        {
            isSingle = true;
        }
    }
}
