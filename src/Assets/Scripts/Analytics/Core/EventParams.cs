/*
 * The parameters of an analytics event, in the order they were added. Each parameter may be held
 * back from some of the systems the event goes to.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Analytics.Core
{
    public class EventParams
    {
        public struct Param
        {
            public string Key;
            public object Value;
            public AnalytictsType ExcludedFrom;
        }

        private readonly List<Param> _params = new List<Param>();

        public int Count
        {
            get { return _params.Count; }
        }

        /// <summary>
        /// Adds a parameter; excludedFrom names the systems that do not receive it. A key added
        /// again replaces the earlier value.
        /// </summary>
        public void AddParam(string key, object value, AnalytictsType excludedFrom = AnalytictsType.NONE)
        {
            int index = _params.FindIndex(x => x.Key == key);
            Param param = new Param { Key = key, Value = value, ExcludedFrom = excludedFrom };
            if (index >= 0)
            {
                _params[index] = param;
            }
            else
            {
                _params.Add(param);
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            int index = _params.FindIndex(x => x.Key == key);
            value = index >= 0 ? _params[index].Value : null;
            return index >= 0;
        }

        /// <summary>
        /// The parameters the given system receives.
        /// </summary>
        public List<KeyValuePair<string, object>> For(AnalytictsType system)
        {
            List<KeyValuePair<string, object>> result = new List<KeyValuePair<string, object>>();
            foreach (Param param in _params)
            {
                if ((param.ExcludedFrom & system) == 0)
                {
                    result.Add(new KeyValuePair<string, object>(param.Key, param.Value));
                }
            }
            return result;
        }
    }
}
