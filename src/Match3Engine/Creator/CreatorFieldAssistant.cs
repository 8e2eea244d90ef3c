/*
 * Level-editor field built on FieldAssistant. ClearLevel makes a blank 11×9 grid, LoadLevel reads
 * stored FieldData and rebuilds the scene layer by layer, and UpdateFieldData walks every cell to
 * write the scene back into fieldData before SaveLevel passes it to LevelLoadController. Several
 * Generate overrides copy loaded data onto CreatorSlot flags (ground, bomb ground, occupant,
 * flowerbed, well), which UpdateFieldData reads again on save. OnLoadField fires after a field is
 * built, and OnPreSaveField fires before the cells are rewritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using static TransporterLinesCore;
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorFieldAssistant : FieldAssistant
    {
        public static event Action<Match3Level.FieldData> OnLoadField;
        public static event Action<Match3Level.FieldData> OnPreSaveField;
        public static CreatorFieldAssistant main;
        public static int currentLevel = -1;
        public List<Gnome> allGnomes = new List<Gnome>(20);

        /// <summary>
        /// Indexed [x, y] in field coordinates. Filled from the loaded stream data by
        /// GenerateTransportersLines and read by UpdateFieldData to save streamNum, streamLenght
        /// and streamCel. Both ClearLevel and LoadLevel allocate it at 11×9.
        /// </summary>
        public TransportLine[,] transporterLines;

        /// <summary>
        /// One point of a transporter line: the line id, its position along the line (step), the
        /// owning slot, and the locked flag that is saved as streamCel.
        /// </summary>
        public struct TransportLine
        {
            public int id;
            public int step;
            public Slot slot;
            public bool locked;

            public TransportLine(int thisId, int thisStep, Slot thisSlot, bool thisLocked)
            {
                id = thisId;
                step = thisStep;
                slot = thisSlot;
                locked = thisLocked;
            }
        }

        /// <summary>
        /// Half the number of portal cells counted by GeneratePortals; ClearLevel resets it to 0.
        /// </summary>
        public int portalsKey;
        /// <summary>
        /// Set to true by editor actions such as AddLawnmowerAction and BlockAction whenever they
        /// change a slot.
        /// </summary>
        public bool Ischanged;

        protected override void Awake()
        {
            base.Awake();
            // Static access point used by the editor actions; if several instances awake, the last
            // one assigned wins.
            main = this;
        }

        protected void Start()
        {
            // -1 means no level has been chosen, so the editor starts with a blank grid; any other
            // value makes Start build nothing.
            if (currentLevel == -1)
            {
                ClearLevel();
            }
        }

        [ContextMenu("ClearLevel")]
        public void ClearLevel()
        {
            // The old slot objects are removed before the new Field and FieldData replace them, so
            // no stale slots remain under the new grid.
            RemoveFieldImmediate();
            // Field takes width then height, as in LoadLevel, which matches the 9 lines of 11
            // cells built below.
            field = new Field(11, 9);
            fieldData = new Match3Level.FieldData();
            fieldData.lines = new Match3Level.LineData[9];
            for (int i = 0; i < fieldData.lines.Length; ++i)
            {
                fieldData.lines[i] = new Match3Level.LineData();
                fieldData.lines[i].cells = new Match3Level.CellData[11];
                for (int j = 0; j < fieldData.lines[i].cells.Length; ++j)
                {
                    // Every cell starts out existing and not a birth point, so GenerateSlots
                    // creates a full grid with no burn points.
                    fieldData.lines[i].cells[j] = new Match3Level.CellData
                    {
                        exists = true,
                        birth = false
                    };
                }
            }
            GenerateSlots();

            // Resets the per-line step counters and the transporter grid so no stream data carries
            // over from a previous level.
            Init.LineIdSteps = new int[6];
            transporterLines = new TransportLine[11, 9];

            allGrounds.Clear();
            allGnomes.Clear();
            allOccupant.Clear();

            // Same offset that LoadLevel applies, so blank and loaded fields sit in the same place
            // under the camera.
            slotFolder.transform.position = new Vector3(1.5f, 0, 0);

            portalsKey = 0;

            EventHelper.SafeCall(OnLoadField, fieldData);
            FieldCamera.Instance.ShowField();
        }

        [ContextMenu("SaveLevel")]
        public void SaveLevel(int levelNumber = 9999)
        {
            // Must run first so fieldData reflects the current scene rather than the last load.
            UpdateFieldData();
            LevelLoadController.SaveFieldData(fieldData, levelNumber);
        }

        [ContextMenu("Load Level")]
        public void LoadLevel(int levelNumber = 9999)
        {
            RemoveFieldImmediate();
            fieldData = LevelLoadController.GetCreatorFieldData(levelNumber);
            field = new Field(fieldData.width, fieldData.height);
            Init.LineIdSteps = new int[6];
            transporterLines = new TransportLine[11, 9];

            // Slots are built before every other layer because the generators below look slots and
            // CreatorSlot components up by position.
            GenerateSlots();

            GenerateWater();

            GenerateWalls();
            GenerateTransporters();
            // Runs after GenerateTransporters and reads the streamNum, streamLenght and streamCel
            // values of each cell to draw the line pieces.
            GenerateTransportersLines();
            GenerateJelly();

            GenerateCollectors();
            GenerateFlowerbeds();
            GeneratePortals();
            GenerateGround();
            GenerateChips();
            GenerateGnomes();
            GenerateHoney();
            GenerateLizards();
            GenerateBlocks();

            slotFolder.transform.position = new Vector3(1.5f, 0, 0);

            EventHelper.SafeCall(OnLoadField, fieldData);
            FieldCamera.Instance.ShowField();
        }

        public void UpdateFieldData()
        {
            // Listeners get fieldData before any cell in it is overwritten.
            EventHelper.SafeCall(OnPreSaveField, fieldData);
            for (int i = 0; i < fieldData.lines.Length; ++i)
            {
                for (int j = 0; j < fieldData.lines[i].Count; j++)
                {
                    Match3Level.CellData cellData = fieldData.lines[i][j];
                    int x = j;
                    // Lines are stored top row first, while field y counts up from the bottom.
                    // With height 9, line i=0 maps to y=8 and line i=8 maps to y=0.
                    int y = field.height - i - 1;
                    var cSlot = slots[new Vector2(x, y)].GetComponent<CreatorSlot>();
                    cellData.exists = field.slots[x, y];
                    cellData.birth = cSlot.isBurnPoint;

                    // Water is saved only where the cell has neither a transporter nor a line
                    // point; elsewhere cellData.water keeps whatever value it already had.
                    if (field.transporters[x, y] <= 0 && transporterLines[x, y].id <= 0)
                    {
                        cellData.water = field.water[x, y];
                    }
                    // A vertical wall at (x, y) sits between this cell and its right neighbour, so
                    // both sides are written: borderRight here and borderLeft on cell j+1 when
                    // that cell exists. The last cell in a line has no neighbour to update.
                    if (field.wallsV[x, y])
                    {
                        cellData.borderRight = true;
                        if (j + 1 < fieldData.lines[i].Count)
                        {
                            var cell = fieldData.lines[i][j + 1];
                            if (cell != null)
                            {
                                cell.borderLeft = true;
                            }
                        }
                    }
                    else
                    {
                        cellData.borderRight = false;
                        if (j + 1 < fieldData.lines[i].Count)
                        {
                            var cell = fieldData.lines[i][j + 1];
                            if (cell != null)
                            {
                                cell.borderLeft = false;
                            }
                        }
                    }
                    if (field.wallsH[x, y])
                    {
                        cellData.borderUpper = true;
                        if (i - 1 >= 0)
                        {
                            var cell = fieldData.lines[i - 1][j];
                            if (cell != null)
                            {
                                cell.borderDown = true;
                            }
                        }
                    }
                    else
                    {
                        cellData.borderUpper = false;
                        if (i - 1 >= 0)
                        {
                            var cell = fieldData.lines[i - 1][j];
                            if (cell != null)
                            {
                                cell.borderDown = false;
                            }
                        }
                    }

                    // Stream data is written only when the cell has both a transporter and a line
                    // point; otherwise all three stream fields are cleared.
                    if (field.transporters[x, y] > 0 && transporterLines[x, y].id > 0)
                    {
                        cellData.streamCel = transporterLines[x, y].locked;
                        cellData.streamNum = transporterLines[x, y].id;
                        cellData.streamLenght = transporterLines[x, y].step;
                    }
                    else
                    {
                        cellData.streamCel = false;
                        cellData.streamNum = 0;
                        cellData.streamLenght = 0;
                    }

                    cellData.collector = field.collectors[x, y] == 1;

                    bool blockExist = field.blocks[x, y] != 0;

                    Block block = cSlot.Slot.GetBlock();
                    // Flowerbed and well cells are saved without block data even when field.blocks
                    // is nonzero, because those objects are recorded through isFruitBox and
                    // isChipsFountainWell instead.
                    if (blockExist && block != null && !cSlot.hasFlowerbed && !cSlot.hasWell)
                    {
                        // Stones are saved as STONE_EMPTY. Lawnmowers save their settings, and any
                        // other block is saved as BOX_EMPTY with boxLevel set to the field.blocks
                        // value; for example, a box raised twice by BlockAction saves boxLevel 2.
                        cellData.oldRock = block is Stone ? "STONE_EMPTY" : string.Empty;
                        if (block is Lawnmower)
                        {
                            var lm = (Lawnmower)block;
                            cellData.lawnmowerDirection = (int)lm.direction;
                            cellData.lawnmowerBottleCount = lm.activateCount;
                            cellData.lawnmowerTargetColor = lm.targetColor;
                            cellData.lawnmowerSpeed = lm.speed;
                        }
                        else
                        {
                            cellData.oldBlockFull = block == null ? string.Empty : "BOX_EMPTY";
                            cellData.boxLevel = field.blocks[x, y];
                        }
                    }
                    else
                    {
                        // Defaults for cells without a block, with -1 as the empty value for
                        // lawnmower direction and target colour.
                        cellData.oldRock = string.Empty;
                        cellData.oldBlockFull = string.Empty;
                        cellData.boxLevel = 0;
                        cellData.lawnmowerDirection = -1;
                        cellData.lawnmowerBottleCount = 0;
                        cellData.lawnmowerTargetColor = -1;
                        cellData.lawnmowerSpeed = 0;
                    }


                    bool groundExist = cSlot.hasGround;
                    bool bombGroundExist = cSlot.hasGroundwithBomb;
                    int GroundType = cSlot.GroundType;
                    int groundDiamondType = cSlot.GroundDiamondType;

                    // GroundType 0, 1 and 2 select the plain, STONES and DOUBLE_STONES variants,
                    // and GroundDiamondType 1 or 2 adds DIAMONDS or DOUBLE_DIAMONDS. For example,
                    // GroundType 2 with diamond type 1 gives
                    // GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS. Plain ground is written only when
                    // exploidType is 0, and any combination not listed leaves oldMud unchanged.
                    if (groundExist && !bombGroundExist)
                    {
                        if (groundDiamondType == 0 && cSlot.exploidType == 0)
                        {
                            if (GroundType == 0)
                            {
                                cellData.oldMud = "GROUND_EMPTY";
                            }
                            else if (GroundType == 1)
                            {
                                cellData.oldMud = "GROUND_WITH_STONES";
                            }
                            else if (GroundType == 2)
                            {
                                cellData.oldMud = "GROUND_WITH_DOUBLE_STONES";
                            }
                        }
                        else if (groundDiamondType > 0)
                        {
                            if (GroundType == 0 && groundDiamondType == 1)
                            {
                                cellData.oldMud = "GROUND_WITH_DIAMONDS";
                            }
                            else if (GroundType == 0 && groundDiamondType == 2)
                            {
                                cellData.oldMud = "GROUND_WITH_DOUBLE_DIAMONDS";
                            }
                            else if (GroundType == 1 && groundDiamondType == 1)
                            {
                                cellData.oldMud = "GROUND_WITH_STONES_AND_DIAMONDS";
                            }
                            else if (GroundType == 2 && groundDiamondType == 1)
                            {
                                cellData.oldMud = "GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS";
                            }
                            else if (GroundType == 1 && groundDiamondType == 2)
                            {
                                cellData.oldMud = "GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS";
                            }
                            else if (GroundType == 2 && groundDiamondType == 2)
                            {
                                cellData.oldMud = "GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS";
                            }
                        }
                    }
                    else
                    {
                        // тут всякая годнота не по гороскопу, например - под землей бумба
                        if (cSlot.exploidType > 0 && bombGroundExist != false)
                        {
                            cellData.oldMud = "GROUND_WITH_BOMB";
                        }
                        else
                        {
                            cellData.oldMud = string.Empty;
                        }

                    }

                    cellData.isChipsFountainWell = cSlot.hasWell;
                    cellData.isFruitBox = cSlot.hasFlowerbed;

                    // Only slots of colour 8 save a move count, taken from their Cap when it is
                    // positive; if there is no Cap or the count is 0, the earlier countFreeMoves
                    // stays. Every other colour resets it to 0.
                    if (cSlot.color == 8)
                    {
                        var cap = cSlot.Slot.GetComponentInChildren<Cap>();
                        if (cap != null && cap.MovesCount > 0)
                        {
                            cellData.countFreeMoves = cap.MovesCount;
                        }
                    }
                    else
                    {
                        cellData.countFreeMoves = 0;
                    }


                    // hasOccupant is set by GenerateHoney on load, so occupants survive a load and
                    // save round trip as yogurt 1.
                    bool chipExists = cSlot.hasOccupant;
                    if (chipExists)
                    {
                        cellData.yogurt = 1;
                    }
                    else
                    {
                        cellData.yogurt = 0;
                    }

                    LizardHole lHole = cSlot.Slot.GetComponentInChildren<LizardHole>();
                    if (lHole)
                    {
                        // For a lizard hole, fruit stores the hole's colour rather than the slot's
                        // colour, and lizardColor is written as -1.
                        cellData.lizardBirth = true;
                        cellData.fruit = lHole.color;
                        cellData.lizardExtBirth = lHole.plus;
                        cellData.lizardColor = -1;
                    }
                    else
                    {
                        cellData.lizardBirth = false;
                        cellData.lizardColor = 0;
                        cellData.fruit = 0;
                        cellData.lizardExtBirth = false;
                    }

                    if (field.portals[x, y] != 0)
                    {
                        cellData.rabbitHole = field.portals[x, y];
                    }
                    else
                    {
                        cellData.rabbitHole = 0;
                    }
 
                    
                    cellData.leaf = field.jellies[x, y];

                    // Runs after the lizard check so a hole's colour in fruit is not overwritten.
                    // Other cells store the slot colour; for example, a slot holding a lawnmower
                    // saves fruit 29.
                    if (!lHole)
                    {
                        cellData.fruit = cSlot.color;
                    }

                    cellData.bombPower = cSlot.exploidType;
                    // Lock and shell power are saved as 0 when the slot has no lock or shell.
                    cellData.locks = cSlot.Slot.GetLock() != null ? cSlot.Slot.GetLock().power : 0;
                    cellData.ice = cSlot.Slot.GetShell() != null ? cSlot.Slot.GetShell().power : 0;
                }
            }

            //Gnomes

            fieldData.photoFragments = new Match3Level.PhotoFragment[allGnomes.Count];
            // The array is rebuilt from allGnomes on every save, so each gnome is saved by its
            // start position and type, and removed gnomes drop out.
            for (int i = 0; i < allGnomes.Count; i++)
            {
                var temp = new Match3Level.PhotoFragment();
                var g = allGnomes[i];
                temp.x = g.startX;
                temp.y = g.startY;
                temp.type = g.type;
                fieldData.photoFragments[i] = temp;
            }

            //Fruits
            if (fieldData.fruits == null || (fieldData.fruits != null && fieldData.fruits.Length == 0))
            {
                // When the level has no fruit list, five entries are written, num 0 to 4, each
                // with probability 100.
                fieldData.fruits = new[]{
                    new Match3Level.Fruit { num = 0, probability = 100 }, new Match3Level.Fruit { num = 1, probability = 100 }, new Match3Level.Fruit { num = 2, probability = 100 },
                    new Match3Level.Fruit { num = 3, probability = 100 }, new Match3Level.Fruit { num = 4, probability = 100 }
                };
            }
        }

        // Добавить слоты
        public override void GenerateSlots()
        {
            //Создание док-объекта для слотов
            slotFolder = new GameObject();
            // A new folder is created on every call; the callers remove the previous field before
            // calling this.
            slotFolder.name = "Slots";

            slots.Clear();
            allSlots.Clear();
            for (int i = 0; i < field.width; i++)
            {
                for (int j = 0; j < field.height; j++)
                {
                    var cSlot = fieldData.GetCell(i, field.height - j - 1);
                    // A slot counts as existing when its cell exists or holds water, so water
                    // cells keep a slot even if exists is false.
                    field.slots[i, j] = cSlot.exists || cSlot.water;

                    // Centres the grid on the origin. With width 11, column i=0 sits at
                    // -5·slotOffset and i=10 at +5·slotOffset; rows follow the same rule with
                    // height.
                    Vector3 pos = new Vector3
                    {
                        x = -slotOffset * (0.5f * (field.width - 1) - i),
                        y = -slotOffset * (0.5f * (field.height - 1) - j)
                    };



                    var newGO = ContentAssistant.main.GetItem<CreatorSlot>("SlotEmpty", pos);
                    newGO.name = "Slot_" + i + "x" + j;
                    newGO.transform.parent = slotFolder.transform;

                    newGO.Slot.x = i;
                    newGO.Slot.y = j;
                    slots.Add(new Vector2(i, j), newGO.Slot);
                    allSlots.Add(newGO.Slot);

                    // The burn point object is created or destroyed to match the cell's birth
                    // flag, so reused data never leaves a stale marker.
                    newGO.isBurnPoint = cSlot.birth;
                    if (cSlot.birth)
                    {
                        newGO.CreateBurnPoint();
                    }
                    else
                    {
                        newGO.DestroyBurnPoint();
                    }

                    newGO.exploidType = cSlot.bombPower;

                }
            }
            // A second pass initialises each slot and applies its exists flag only after every
            // slot has been added to slots and allSlots.
            foreach (var tSlot in allSlots)
            {
                tSlot.Initialize();
                tSlot.GetComponent<CreatorSlot>().SetExist(field.slots[tSlot.x, tSlot.y]);
            }
        }

        public override void GenerateGnomes()
        {
            base.GenerateGnomes();
            // Rebuilt from every Gnome in the scene, which is the list UpdateFieldData saves as
            // photoFragments.
            allGnomes = FindObjectsOfType<Gnome>().ToList();
        }

        public override void GenerateChips()
        {
            for (int i = 0; i < field.width; i++)
            {
                for (int j = 0; j < field.height; j++)
                {
                    Match3Level.CellData cSlot = fieldData.GetCell(i, field.height - j - 1);

                    if (!cSlot.lizardBirth)
                    {
                        // Stored chip indexes are shifted up by one unless the fruit value is
                        // above 11. For example, fruit 3 is stored as 4, while fruit 15 stays 15.
                        int chipIndex = cSlot.fruit > 11 ? cSlot.fruit : cSlot.fruit + 1;

                        // A box with empty or BOX_EMPTY contents gets -1, meaning no chip under
                        // it.
                        if (cSlot.boxLevel > 0)
                        {
                            if (string.IsNullOrEmpty(cSlot.oldBlockFull) || cSlot.oldBlockFull == "BOX_EMPTY")
                            {
                                chipIndex = -1;
                            }
                        }
                        // Unlocked stream cells are forced to 21, and water without a stream is
                        // forced to -1; the water check comes last, so it takes precedence.
                        if (cSlot.streamNum > 0 && !cSlot.streamCel)
                        {
                            chipIndex = 21;
                        }
                        if (cSlot.streamNum == 0 && cSlot.water)
                        {
                            chipIndex = -1;
                        }

                        field.chips[i, j] = chipIndex;
                    }
                }
            }

            for (int i = 0; i < field.width; i++)
            {
                for (int j = 0; j < field.height; j++)
                {
                    var cSlot = slots[new Vector2(i, j)].GetComponent<CreatorSlot>();
                    Match3Level.CellData cData = fieldData.GetCell(i, field.height - j - 1);

                    if (!cData.lizardBirth)
                    {
                        int chipIndex = field.GetChip(i, j);
                        // Undoes the shift for values of 11 or below, so a chip saved as fruit 3
                        // is added back with index 3.
                        chipIndex = chipIndex > 11 ? chipIndex : chipIndex - 1;
                        if (chipIndex != -1)
                        {
                            cSlot.AddChip(chipIndex);
                        }
                        else if (cData.locks > 0 || cData.ice > 0)
                        {
                            cSlot.AddChip(chipIndex);
                        }
                        if (cData.locks > 0)
                        {
                            cSlot.AddOrRemoveLock(cData.locks);
                        }
                        if (cData.ice > 0)
                        {
                            cSlot.AddOrRemoveShell(cData.ice);
                        }
                        else if (chipIndex == 8)
                        {
                            var cap = cSlot.Slot.GetComponentInChildren<Cap>();
                            if (cap)
                            {
                                cap.MovesCount = cData.countFreeMoves;
                                cap.Initialize();
                            }
                        }
                    }
                }
            }
        }

        public override void GenerateWater()
        {
            base.GenerateWater();
        }

        public override void GenerateTransporters()
        {
            base.GenerateTransporters();
        }

        public override void GeneratePortals()
        {
            base.GeneratePortals();
            var portalCount = 0;

            for (int i = 0; i < field.width; i++)
            {
                for (int j = 0; j < field.height; j++)
                {
                    var cell = fieldData.GetCell(i, field.height - j - 1);
                    var tempId = FieldAssistant.main.field.portals[i, j];
                    if (tempId != 0)
                    {
                        var tSlot = FieldAssistant.main.GetSlot(i, j);
                        if (tSlot)
                        {
                            var portal = tSlot.GetComponentInChildren<Portal>();
                            var text = portal.gameObject.GetComponentInChildren<TextMeshPro>();
                            // Each portal shows its id as text so the editor can tell which
                            // portals are linked.
                            text.text = portal.id.ToString();

                            portalCount++;
                        }
                    }
                }
            }
            // Half the portal cell count, for example 4 portal cells give portalsKey 2; integer
            // division rounds an odd count down.
            portalsKey = portalCount / 2;
        }

        public void GenerateTransportersLines()
        {
            int i, j;
            List<TransportLine>[] linest = new List<TransportLine>[Init.LineIds.Length];

            for (int k = 0; k < linest.Length; k++)
            {
                linest[k] = new List<TransportLine>();
            }

            for (i = 0; i < field.width; i++)
            {
                for (j = 0; j < field.height; j++)
                {
                    var cSlot = slots[new Vector2(i, j)].GetComponent<CreatorSlot>();
                    var cData = fieldData.GetCell(i, field.height - j - 1);

                    // A cell belongs to a line only when both streamNum and streamLenght are
                    // positive.
                    if (cData != null && cSlot != null && cSlot.Slot != null && cData.streamNum > 0 && cData.streamLenght > 0)
                    {
                        var lineId = cData.streamNum;

                        if (lineId - 1 >= 0)
                        {
                            transporterLines[cSlot.Slot.x, cSlot.Slot.y] = new TransportLine(cData.streamNum, cData.streamLenght, cSlot.Slot, cData.streamCel);
                            linest[lineId - 1].Add(transporterLines[cSlot.Slot.x, cSlot.Slot.y]);
                        }
                    }
                }
            }

            for (int k = 0; k < linest.Length; k++) // all streams
            {
                var line = linest[k];
                // Sorting by step makes neighbouring entries consecutive points of the line, which
                // the piece choice below depends on.
                line.Sort((item01, item02) => { return item01.step.CompareTo(item02.step); }); // sort for steps
                for (int l = 0; l < linest[k].Count; l++) // points in stream
                {
                    GameObject lineObject = null;

                    int count = linest[k].Count;
                    int xCurrent = linest[k][l].slot.x, yCurrent = linest[k][l].slot.y;
                    int xPrev = 0, yPrev = 0;

                    if (l - 1 >= 0)
                    {
                        xPrev = linest[k][l - 1].slot.x;
                        yPrev = linest[k][l - 1].slot.y;

                        // The last point of a line takes a final piece chosen by its direction
                        // from the previous point, either along a row (x grows or shrinks) or
                        // along a column (y grows or shrinks).
                        if (l + 1 >= count) // check final
                        {
                            if (yCurrent == yPrev)
                            {
                                if (xCurrent > xPrev)
                                {
                                    lineObject = Init.horFinalLRLine;
                                }

                                if (xCurrent < xPrev)
                                {
                                    lineObject = Init.horFinalRLLine;
                                }
                            }
                            else if (xCurrent == xPrev)
                            {
                                if (yCurrent < yPrev)
                                {
                                    lineObject = Init.vertFinalTBLine;
                                }

                                if (yCurrent > yPrev)
                                {
                                    lineObject = Init.vertFinalBTLine;
                                }

                            }
                        }
                    }

                    // Points that have a next point get a straight piece when the next point
                    // shares their row or column and is at most one cell away; the first point
                    // instead gets a start piece facing the next point.
                    if (l + 1 < count) // check other
                    {
                        int xNext = linest[k][l + 1].slot.x, yNext = linest[k][l + 1].slot.y;
                        int xDif = Mathf.Abs(xNext - xCurrent), yDif = Mathf.Abs(yNext - yCurrent);
                        bool xShear = xDif <= 1, yShear = yDif <= 1;

                        if (yCurrent == yNext && xShear)
                        {
                            lineObject = Init.horLine;
                            if (l - 1 < 0)
                            {
                                if (xCurrent < xNext)
                                {
                                    lineObject = Init.horStartLRLine;
                                }
                                if (xCurrent > xNext)
                                {
                                    lineObject = Init.horStartRLLine;
                                }
                            }
                        }
                        else if (xCurrent == xNext && yShear)
                        {
                            lineObject = Init.vertLine;
                            if (l - 1 < 0)
                            {
                                if (yCurrent > yNext)
                                {
                                    lineObject = Init.vertStartTBLine;
                                }

                                if (yCurrent < yNext)
                                {
                                    lineObject = Init.vertStartBTLine;
                                }
                            }
                        }

                        else
                        {
                            if (yCurrent == yPrev)
                            {
                                if (xCurrent > xPrev)
                                {
                                    lineObject = Init.horFinalLRLine;
                                }

                                if (xCurrent < xPrev)
                                {
                                    lineObject = Init.horFinalRLLine;
                                }
                            }
                            else if (xCurrent == xPrev)
                            {
                                if (yCurrent < yPrev)
                                {
                                    lineObject = Init.vertFinalTBLine;
                                }

                                if (yCurrent > yPrev)
                                {
                                    lineObject = Init.vertFinalBTLine;
                                }

                            }
                        }
                    }
                    // A point that matched no case, such as the only point of a one-point line,
                    // gets no piece.
                    if (lineObject == null)
                    {
                        continue;
                    }
                    CreatorTransporterLine lineCreator = Instantiate(lineObject,
                        linest[k][l].slot.transform.position,
                        linest[k][l].slot.transform.rotation,
                        linest[k][l].slot.transform)
                        .GetComponent<CreatorTransporterLine>();


                    // The line colour is Init.LineColors at index id minus 1, the same offset used
                    // for the lists.
                    lineCreator.SetParams(
                        linest[k][l].id,
                        linest[k][l].slot,
                        Init.LineColors[linest[k][l].id - 1],
                        linest[k][l].step,
                        linest[k][l].locked);
                }
            }
        }

        public override void GenerateLizards()
        {
            int i, j;
            Field colors = FieldAssistant.main.field;
            for (i = 0; i < colors.width; i++)
            {
                for (j = 0; j < colors.height; j++)
                {

                    var cSlot = slots[new Vector2(i, j)].GetComponent<CreatorSlot>();
                    var cData = fieldData.GetCell(i, colors.height - j - 1);

                    if (cData != null && cSlot != null && cSlot.Slot != null && cData.lizardBirth)
                    {
                        // The lizard grid is marked at the slot's own coordinates, which match i
                        // and j because GenerateSlots assigns them.
                        colors.lizard[cSlot.Slot.x, cSlot.Slot.y] = true;
                        // Prefab name is "Lizard" followed by the fruit value, with any negative
                        // value mapped to "Lizard0". For example, fruit 3 gives Lizard3 and fruit
                        // -1 gives Lizard0.
                        var lHole = ContentAssistant.main.GetItem("Lizard" + (cData.fruit < 0 ? "0" : cData.fruit + string.Empty));
                        lHole.transform.position = cSlot.Slot.transform.position;
                        lHole.name = "Lizard" + (cData.fruit < 0 ? "0" : cData.fruit + string.Empty) + "_" + cSlot.Slot.x + "x" + cSlot.Slot.y;
                        lHole.transform.parent = cSlot.Slot.transform;

                        lHole.AddComponent<LizardHole>();
                        var lizardHole = lHole.GetComponent<LizardHole>();
                        lizardHole.slot = cSlot.Slot;
                        lizardHole.color = cData.fruit;
                        lizardHole.plus = cData.lizardExtBirth;
                        // Only a fruit value of exactly -1 is tinted black; every other value,
                        // including other negatives, stays white.
                        lizardHole.gameObject.GetComponent<SpriteRenderer>().color = (cData.fruit != -1) ? Color.white : Color.black;
                    }
                }
            }
        }

        public override void GenerateWalls()
        {
            base.GenerateWalls();
        }

        public override void GenerateBlocks()
        {
            base.GenerateBlocks();
        }

        public override void GenerateGround()
        {
            base.GenerateGround();
            int i, j;
            Field colors = FieldAssistant.main.field;
            for (i = 0; i < colors.width; i++)
            {
                for (j = 0; j < colors.height; j++)
                {

                    var cSlot = slots[new Vector2(i, j)].GetComponent<CreatorSlot>();
                    var cData = fieldData.GetCell(i, colors.height - j - 1);

                    // Sets the flag that UpdateFieldData needs to write GROUND_WITH_BOMB back, and
                    // only when the stored bombPower is positive.
                    if (cData != null && cSlot != null && cSlot.Slot != null && cData.oldMud == "GROUND_WITH_BOMB" && cData.bombPower > 0)
                    {
                        cSlot.hasGroundwithBomb = true;
                    }

                }
            }

            foreach (var ground in allGrounds)
            {
                // Copies each ground's LockPower and Jewels onto its slot as GroundType and
                // GroundDiamondType, which UpdateFieldData turns back into the oldMud string.
                ground.GetChip().parentSlot.GetComponent<CreatorSlot>().hasGround = true;
                ground.GetChip().parentSlot.GetComponent<CreatorSlot>().GroundType = ground.LockPower;
                ground.GetChip().parentSlot.GetComponent<CreatorSlot>().GroundDiamondType = ground.Jewels;
            }
        }

        public override void GenerateHoney()
        {
            base.GenerateHoney();

            foreach (var item in allOccupant)
            {
                item.slot.GetComponent<CreatorSlot>().hasOccupant = true;
            }
        }

        public override void GenerateFlowerbeds()
        {
            base.GenerateFlowerbeds();
            var allFB = FindObjectsOfType<Flowerbed>();

            foreach (var item in allFB)
            {
                // hasFlowerbed is saved as isFruitBox and stops block data from being written for
                // that cell.
                item.GetComponentInParent<CreatorSlot>().hasFlowerbed = true;
            }
        }

        public override void GenerateWells()
        {
            base.GenerateWells();
            var allWells = FindObjectsOfType<Well>();

            foreach (var item in allWells)
            {
                // hasWell is saved as isChipsFountainWell and, like a flowerbed, stops block data
                // from being written for that cell.
                item.GetComponentInParent<CreatorSlot>().hasWell = true;
            }
        }
    }
}
