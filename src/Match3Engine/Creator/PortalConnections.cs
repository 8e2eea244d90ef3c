/*
 * Links two portals into a pair over two clicks, keeping state between calls in the Connected and
 * portalType fields. The first click on an unlinked portal records its sign as portalType, gives
 * it a fresh key from CreatorFieldAssistant.main.portalsKey and remembers it. The next click on an
 * unlinked portal of the opposite sign gets the same key with the opposite sign. Both portals then
 * point at each other and the fields reset. Each new id is written to the field grid and to the
 * portal's label.
 */
using UnityEngine;
using Match3Engine.Creator;

namespace Match3Engine.Creator
{
    public class PortalConnections : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;
        /// <summary>
        /// Holds the first portal of a pair that is still waiting for its partner; null when no
        /// pairing is in progress.
        /// </summary>
        public Portal            Connected;
        /// <summary>
        /// Sign of the first portal's id during a pairing, 0 between pairings.
        /// </summary>
        public int               portalType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            var cSlot = slot.Slot;

            var hasPortal = FieldAssistant.main.field.portals[slot.Slot.x, slot.Slot.y];
            // Cells with a portal value of 0 have no portal and are ignored, as are portals that
            // are already connected.
            if (hasPortal != 0)
            {
                var hole = cSlot.GetComponentInChildren<Portal>();
                if (hole.Connected == null)
                {
                    if (portalType == 0 && Connected == null && hole.Connected == null)
                    {
                        // Adopts the clicked portal's id, so only its sign matters below.
                        portalType = hole.id;
                    }

                    if (portalType > 0)
                    {
                        if (hole.id > 0 && Connected == null)
                        {
                            // The key is raised before use, so each new pair gets a larger number
                            // than the last; for example, with portalsKey at 3 this portal becomes
                            // 4 and its partner later becomes -4.
                            CreatorFieldAssistant.main.portalsKey++;
                            hole.id = CreatorFieldAssistant.main.portalsKey;
                            FieldAssistant.main.field.portals[cSlot.x, cSlot.y] = hole.id;
                            Connected = hole;
                            var txt = hole.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
                            txt.text = hole.id.ToString();
                            Debug.Log("First portal " + hole.id);
                        }
                        else if (hole.id < 0 && Connected != null)
                        {
                            // Reuses the current key with the opposite sign instead of raising it,
                            // which ties this portal to the first one; a click on a same-sign
                            // portal matches no branch and changes nothing.
                            hole.id = -CreatorFieldAssistant.main.portalsKey;
                            FieldAssistant.main.field.portals[cSlot.x, cSlot.y] = hole.id;
                            hole.Connected                                = Connected;
                            Connected.Connected                           = hole;
                            Connected                                     = null;
                            portalType                                    = 0;
                            var txt = hole.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
                            txt.text = hole.id.ToString();
                            Debug.Log("Second portal " + hole.id);
                        }
                    }
                    else if (portalType < 0)
                    {
                        if (hole.id < 0 && Connected == null)
                        {
                            CreatorFieldAssistant.main.portalsKey++;
                            hole.id = -CreatorFieldAssistant.main.portalsKey;
                            FieldAssistant.main.field.portals[cSlot.x, cSlot.y] = hole.id;
                            Connected = hole;
                            var txt = hole.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
                            txt.text = hole.id.ToString();
                            Debug.Log("First portal " + hole.id);
                        }
                        else if (hole.id > 0 && Connected != null)
                        {
                            hole.id = CreatorFieldAssistant.main.portalsKey;
                            FieldAssistant.main.field.portals[cSlot.x, cSlot.y] = hole.id;
                            hole.Connected                                = Connected;
                            Connected.Connected                           = hole;
                            Connected                                     = null;
                            portalType                                    = 0;
                            var txt = hole.gameObject.GetComponentInChildren<TMPro.TextMeshPro>();
                            txt.text = hole.id.ToString();
                            Debug.Log("Second portal " + hole.id);
                        }
                    }
                }
            }
        }
    }
}
