/*
 * Declares a Unity ScriptableObject type whose name and hideFlags are redeclared with new but only
 * forward to the inherited members.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class Node : ScriptableObject
    {
        public Node() : base()
        {
        }

        /// <summary>
        /// The getter and setter go straight to base, so reading or writing through a Node
        /// reference acts on the same underlying name.
        /// </summary>
        new public string name
        {
            get
            {
                return base.name;
            }
            set
            {
                base.name = value;
            }
        }

        new public HideFlags hideFlags
        {
            get
            {
                return base.hideFlags;
            }
            set
            {
                base.hideFlags = value;
            }
        }
    }
}
