/*
 * Adds, removes or toggles a wall on one side of a clicked editor cell. DoAction reads whether the
 * chosen side already has a wall (wallsV for the right side, wallsH for the top), stores that in
 * hasWall, and passes the wanted state to SetWall. SetWall updates the same field grid and then
 * either spawns a wall object parented to the slot or destroys the slot's child walls of that
 * orientation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class WallAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;
        public WallSide ThisWall;

        /// <summary>
        /// Written by DoAction and read by SetWall, so calling SetWall directly acts on the value
        /// from the last DoAction.
        /// </summary>
        private bool hasWall;
        /// <summary>
        /// rightWall maps to the wallsV grid and Wall.h = false; topWall maps to wallsH and Wall.h
        /// = true.
        /// </summary>
        public enum WallSide
        {
            rightWall,
            topWall
        }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            if (ThisWall == WallSide.rightWall)
            {
                hasWall = FieldAssistant.main.field.wallsV[slot.Slot.x, slot.Slot.y];
            }
            else if (ThisWall == WallSide.topWall)
            {
                hasWall = FieldAssistant.main.field.wallsH[slot.Slot.x, slot.Slot.y];
            }

            // Toggle inverts the current state. Add and Remove force a state, and SetWall turns
            // them into no-ops when the wall is already in that state.
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    Debug.Log("Toogle action, hasWall " + hasWall + " ");
                    SetWall(!hasWall, slot);
                    break;
                case CreatorActionType.Add:
                    Debug.Log("Add action");
                    SetWall(true, slot);
                    break;
                case CreatorActionType.Remove:
                    Debug.Log("Remove action");
                    SetWall(false, slot);
                    break;
            }
        }

        public void SetWall(bool value, CreatorSlot slot)
        {
            Slot poorSlot = slot.Slot;
            Field field = FieldAssistant.main.field;
            Debug.Log("Set wall,  value" + value + ", hasWall " + hasWall + " ");
            if (value)
            {
                // Adding where a wall already exists returns early, so no duplicate object is
                // spawned.
                if (hasWall) return;

                if (ThisWall == WallSide.rightWall)
                {
                    field.wallsV[poorSlot.x, poorSlot.y] = true;

                    // The right wall is placed 0.41 units to the right of the slot's position, at
                    // the same height and depth.
                    GameObject wall = ContentAssistant.main.GetItem("Wall", new Vector3());
                    wall.transform.position = new Vector3(poorSlot.transform.position.x + 0.41f, poorSlot.transform.position.y, poorSlot.transform.position.z);

                    // Names take the form WallV_3x4 for a right wall on the cell at x=3, y=4.
                    wall.name = "WallV_" + poorSlot.x + "x" + poorSlot.y;
                    wall.transform.parent = poorSlot.transform;
                    // Coordinates and orientation are set on the Wall component before Initialize
                    // is called.
                    Wall wallScript = wall.GetComponent<Wall>();
                    wallScript.x = poorSlot.x;
                    wallScript.y = poorSlot.y;
                    wallScript.h = false;
                    wallScript.Initialize();
                }
                else if (ThisWall == WallSide.topWall)
                {
                    field.wallsH[poorSlot.x, poorSlot.y] = true;

                    // A top wall is the same item rotated -90 degrees about z and offset 0.41
                    // units upward, and it gets a WallH_ name.
                    GameObject wall = ContentAssistant.main.GetItem("Wall", new Vector3(), Quaternion.Euler(0, 0, -90));
                    wall.transform.position = new Vector3(poorSlot.transform.position.x, poorSlot.transform.position.y + 0.41f, poorSlot.transform.position.z);

                    wall.name = "WallH_" + poorSlot.x + "x" + poorSlot.y;
                    wall.transform.parent = poorSlot.transform;
                    Wall wallScript = wall.GetComponent<Wall>();
                    wallScript.x = poorSlot.x;
                    wallScript.y = poorSlot.y;
                    wallScript.h = true;
                    wallScript.Initialize();
                }
            }
            else
            {
                Debug.Log("Delete wall ");
                // Removing where no wall exists returns early without touching the grid.
                if (!hasWall) return;

                if (ThisWall == WallSide.rightWall)
                {
                    field.wallsV[slot.Slot.x, slot.Slot.y] = false;
                }
                if (ThisWall == WallSide.topWall)
                {
                    field.wallsH[slot.Slot.x, slot.Slot.y] = false;
                }

                // Both wall kinds can sit under one slot, so the h flag decides which children go.
                // Every matching child is destroyed, not only the first.
                Wall[] walls = poorSlot.GetComponentsInChildren<Wall>();
                foreach (Wall wall in walls)
                {
                    // Skips entries that Unity's bool conversion reports as destroyed.
                    if (wall)
                    {
                        if (ThisWall == WallSide.rightWall && !wall.h)
                        {
                            Destroy(wall.gameObject);
                        }
                        if (ThisWall == WallSide.topWall && wall.h)
                        {
                            Destroy(wall.gameObject);
                        }
                    }
                }
            }
        }
    }
}
