/*
 * Lets the level editor draw a straight transporter line between two clicked transporter cells.
 * DoAction collects a start slot and a finish slot over successive clicks and decides whether they
 * share a row or a column. It then asks TransporterLineClearWay whether every cell between them is
 * a transporter not yet claimed by any line. If so, it spawns a start piece, one straight piece
 * per cell in between and a finish piece, numbers them with a per-line step counter kept in
 * TransporterLinesCore, and records each cell in the editor's transporterLines grid. Colors and
 * prefabs come from the TransporterLinesCore.Init singleton, which must be assigned before Start
 * runs here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Each instance keeps its own start and finish clicks, so actions with different LineId values
    /// build their lines separately.
    /// </summary>
    public class TransporterLine : BaseCreatorAction
    {
        /// <summary>
        /// One-based: every array lookup uses LineId - 1, so 0 or a value above the array lengths
        /// throws an IndexOutOfRangeException.
        /// </summary>
        public int LineId;
        /// <summary>
        /// Overwritten in Start from LineColors, so any Inspector value is replaced. This is the
        /// color passed to every spawned segment.
        /// </summary>
        public Color LineColor;
        /// <summary>
        /// First clicked transporter cell. It stays set after a line is built and is only replaced
        /// by the click that begins the next pair.
        /// </summary>
        public Slot StartPoint;
        /// <summary>
        /// Second clicked cell. It is null while only the start is chosen and is cleared again when
        /// a third click begins a new pair.
        /// </summary>
        public Slot FinishPoint;
        /// <summary>
        /// Reassigned only when start and finish share a row or column and differ. Otherwise it
        /// keeps its previous value, and TransporterLineClearWay then rejects the pair because its
        /// row or column test fails.
        /// </summary>
        public LineDirection CurrentLineDirection;

        /// <summary>
        /// Colors this button's Image and zeroes the step counter for this line, so the first
        /// segment built afterwards gets step 1.
        /// </summary>
        private void Start()
        {
            LineColor = TransporterLinesCore.Init.LineColors[LineId - 1];
            gameObject.GetComponent<Image>().color = LineColor;
            // This class resets the counter only here, so a second line built by the same action
            // continues numbering from where the first one ended.
            TransporterLinesCore.Init.LineIdSteps[LineId - 1] = 0;
        }

        /// <summary>
        /// Hover swaps to the lighter color at the same index; DisActiveHover restores the normal
        /// one.
        /// </summary>
        public override void ActiveHover()
        {
            gameObject.GetComponent<Image>().color = TransporterLinesCore.Init.LightLineColors[LineId - 1];
        }

        public override void DisActiveHover()
        {
            gameObject.GetComponent<Image>().color = TransporterLinesCore.Init.LineColors[LineId - 1];
        }

        /// <summary>
        /// Runs once per click on an editor slot. Clicks on cells without a transporter change
        /// nothing except the Ischanged flag and do not advance the start/finish sequence. A line
        /// is built only on the click that supplies the finish point.
        /// </summary>
        public override void DoAction(CreatorSlot slot)
        {
            // Set before any check, so a click that builds nothing still marks the level as
            // edited.
            CreatorFieldAssistant.main.Ischanged = true;
            // Transporter count at the clicked cell; only a positive value lets the click take
            // part.
            int transp = FieldAssistant.main.GetTransporters(slot.Slot.x, slot.Slot.y);
            Field field = FieldAssistant.main.field;

            // Shared editor grid indexed [x, y]. An entry whose id is above 0 is treated as
            // already belonging to a line.
            CreatorFieldAssistant.TransportLine[,] transpLines = CreatorFieldAssistant.main.transporterLines;

            if (transp > 0)
            {
                // Click sequence: the first click sets the start and the second sets the finish. A
                // third click, once a pair is complete, becomes the new start and clears the
                // finish, so the cycle repeats every two clicks.
                if (StartPoint == null)
                {
                    StartPoint = slot.Slot;
                }
                else if (FinishPoint == null)
                {
                    FinishPoint = slot.Slot;
                }
                else
                {
                    StartPoint = slot.Slot;
                    FinishPoint = null;
                }

                // Clicking the start cell again as the finish makes both points equal.
                // TransporterLineClearWay returns false for that, so nothing is built.
                if (StartPoint != null && FinishPoint != null)
                {
                    // определяем направление линии
                    if (StartPoint.y == FinishPoint.y)
                    {
                        // Same row: x falling from start to finish is RightToLeft and x rising is
                        // LeftToRight. Equal x here would mean the same cell, which sets no
                        // direction.
                        if (StartPoint.x > FinishPoint.x)
                        {
                            CurrentLineDirection = LineDirection.RightToLeft;
                        }
                        else if (StartPoint.x < FinishPoint.x)
                        {
                            CurrentLineDirection = LineDirection.LeftToRight;
                        }
                    }
                    else if (StartPoint.x == FinishPoint.x)
                    {
                        // Same column: y growing from start to finish is treated as BottomToTop,
                        // and y shrinking as TopToBottom.
                        if (StartPoint.y < FinishPoint.y)
                        {
                            CurrentLineDirection = LineDirection.BottomToTop;
                        }
                        else if (StartPoint.y > FinishPoint.y)
                        {
                            CurrentLineDirection = LineDirection.TopToBottom;
                        }
                    }

                    // проверка на разрывы между точек
                    bool isClearWay = TransporterLineClearWay(CurrentLineDirection, StartPoint, FinishPoint, field, transpLines);

                    // When the path is blocked, nothing is spawned or written to the grid.
                    // StartPoint and FinishPoint stay set, so the next click begins a fresh pair.
                    if (isClearWay)
                    {
                        // слева направо
                        if (CurrentLineDirection == LineDirection.LeftToRight)
                        {
                            // создаем начальную точку
                            CreatorTransporterLine horStartPoint = Instantiate(TransporterLinesCore.Init.horStartLRLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            // The counter is incremented before each segment is created, so steps
                            // rise from start to finish. Starting from 0 on a row from x=2 to x=5:
                            // the start at x=2 gets step 1, the loop fills x=3 and x=4 with steps
                            // 2 and 3, and the finish at x=5 gets step 4.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            // The segment receives the same id, color and step that the grid entry
                            // on the next line records.
                            horStartPoint.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            // Recording the start cell here is what makes later
                            // TransporterLineClearWay calls treat this cell as taken.
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // расчет вейпоинтов
                            int waypointDist = FinishPoint.x - StartPoint.x;
                            // waypointDist counts the moves from start to finish; the cells
                            // strictly between them number waypointDist - 1. Adjacent cells give
                            // 1, so the loop runs zero times and only a start piece and a finish
                            // piece are made.
                            if (waypointDist > 0)
                            {
                                for (int i = 0; i < waypointDist - 1; i++)
                                {
                                    // Walks right from the cell after the start: i = 0 is
                                    // StartPoint.x + 1, and the last pass reaches FinishPoint.x -
                                    // 1.
                                    Slot waypointSlot = FieldAssistant.main.GetSlot(StartPoint.x + i + 1, StartPoint.y);
                                    // Middle cells in both horizontal directions use the same
                                    // horLine prefab; only the start and finish prefabs depend on
                                    // direction.
                                    CreatorTransporterLine horWayPoint = Instantiate(TransporterLinesCore.Init.horLine, waypointSlot.transform.position, waypointSlot.transform.rotation, waypointSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    horWayPoint.SetParams(LineId, waypointSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[waypointSlot.x, waypointSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], waypointSlot, true);
                                }
                            }

                            // создаем конечную точку
                            CreatorTransporterLine horEndPoint = Instantiate(TransporterLinesCore.Init.horFinalLRLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            // The finish piece is created last, so it always gets the line's
                            // highest step number.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            horEndPoint.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);

                        }
                        else if (CurrentLineDirection == LineDirection.RightToLeft)
                        {
                            // создаем начальную точку
                            CreatorTransporterLine horStartPoint = Instantiate(TransporterLinesCore.Init.horStartRLLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            // Mirrors the left-to-right branch with the RL start and finish
                            // prefabs. Step numbers still grow from start to finish even though x
                            // decreases.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            horStartPoint.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // расчет вейпоинтов
                            int waypointDist = StartPoint.x - FinishPoint.x;
                            // Here the distance is StartPoint.x - FinishPoint.x. For example,
                            // start x=5 and finish x=2 give 3, so two waypoints are made.
                            if (waypointDist > 0)
                            {
                                for (int i = 0; i < waypointDist - 1; i++)
                                {
                                    // i = 0 is the cell just left of the start: for start x=5 this
                                    // visits x=4 and then x=3.
                                    Slot waypointSlot = FieldAssistant.main.GetSlot(StartPoint.x - i - 1, StartPoint.y);
                                    CreatorTransporterLine horWayPoint = Instantiate(TransporterLinesCore.Init.horLine, waypointSlot.transform.position, waypointSlot.transform.rotation, waypointSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    horWayPoint.SetParams(LineId, waypointSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[waypointSlot.x, waypointSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], waypointSlot, true);
                                }
                            }

                            // создаем конечную точку
                            CreatorTransporterLine horEndPoint = Instantiate(TransporterLinesCore.Init.horFinalRLLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            horEndPoint.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);

                        }
                        else if (CurrentLineDirection == LineDirection.TopToBottom)
                        {
                            // создаем начальную точку
                            CreatorTransporterLine vertStartPoint = Instantiate(TransporterLinesCore.Init.vertStartTBLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            // The vertical branches use vertLine for middle cells and
                            // direction-specific TB or BT prefabs for the ends.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            vertStartPoint.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // расчет вейпоинтов
                            int waypointDist = StartPoint.y - FinishPoint.y;
                            // The start lies at the larger y, so the distance is StartPoint.y -
                            // FinishPoint.y and the waypoints below take decreasing y.
                            if (waypointDist > 0)
                            {
                                for (int i = 0; i < waypointDist - 1; i++)
                                {
                                    // For start y=6 and finish y=3 this visits y=5 and then y=4.
                                    Slot waypointSlot = FieldAssistant.main.GetSlot(StartPoint.x, StartPoint.y - i - 1);
                                    CreatorTransporterLine vertWayPoint = Instantiate(TransporterLinesCore.Init.vertLine, waypointSlot.transform.position, waypointSlot.transform.rotation, waypointSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    vertWayPoint.SetParams(LineId, waypointSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[waypointSlot.x, waypointSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], waypointSlot, true);
                                }
                            }

                            // создаем конечную точку
                            CreatorTransporterLine vertEndPoint = Instantiate(TransporterLinesCore.Init.vertFinalTBLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            vertEndPoint.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);

                        }
                        else if (CurrentLineDirection == LineDirection.BottomToTop)
                        {
                            // создаем начальную точку
                            CreatorTransporterLine vertStartPoint = Instantiate(TransporterLinesCore.Init.vertStartBTLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            // Bottom-to-top uses the BT start prefab and builds in the same start,
                            // waypoints, finish order as the other branches.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            vertStartPoint.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // расчет вейпоинтов
                            int waypointDist = FinishPoint.y - StartPoint.y;
                            // The distance is FinishPoint.y - StartPoint.y. For example, y=1 to
                            // y=4 gives 3, so y=2 and y=3 become waypoints.
                            if (waypointDist > 0)
                            {
                                for (int i = 0; i < waypointDist - 1; i++)
                                {
                                    Slot waypointSlot = FieldAssistant.main.GetSlot(StartPoint.x, StartPoint.y + i + 1);
                                    CreatorTransporterLine vertWayPoint = Instantiate(TransporterLinesCore.Init.vertLine, waypointSlot.transform.position, waypointSlot.transform.rotation, waypointSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    vertWayPoint.SetParams(LineId, waypointSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[waypointSlot.x, waypointSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], waypointSlot, true);
                                }
                            }

                            // создаем конечную точку
                            CreatorTransporterLine vertEndPoint = Instantiate(TransporterLinesCore.Init.vertFinalBTLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            // The finish piece is made last, as in the other three branches.
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            vertEndPoint.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when start and finish are different cells and neither end is already
        /// in transporterLines. The two ends must also lie on the row or column that currDirection
        /// requires, and every cell strictly between them must have a transporter and no line. The
        /// endpoints' own transporter counts are not checked here; DoAction accepts only clicks on
        /// transporter cells.
        /// </summary>
        public bool TransporterLineClearWay(LineDirection currDirection, Slot startPoint, Slot finalPoint, Field field, CreatorFieldAssistant.TransportLine[,] transpLines)
        {
            // Starts true, and each failed check only sets it to false. An endpoint failure
            // therefore still lets the direction checks run without changing the result.
            bool clearWay = true;

            // Identical start and finish go straight to the else branch and return false.
            if (startPoint.x != finalPoint.x || startPoint.y != finalPoint.y)
            {
                // проверка стартовой и конечной точек линии
                if (transpLines[startPoint.x, startPoint.y].id > 0)
                {
                    // An endpoint already recorded with an id above 0 blocks the new line; id 0
                    // counts as free.
                    clearWay = false;
                }
                else if (transpLines[finalPoint.x, finalPoint.y].id > 0)
                {
                    clearWay = false;
                }

                // слева направо
                if (currDirection == LineDirection.LeftToRight)
                {
                    // A direction whose axis does not match the points, such as a diagonal pair
                    // that kept an older direction, is rejected in the else branch.
                    if (finalPoint.y == startPoint.y)
                    {
                        // For calls from DoAction this distance is positive, because the direction
                        // was chosen from the same comparison of x values.
                        int waypointDist = finalPoint.x - startPoint.x;
                        if (waypointDist > 0)
                        {
                            // Checks only the in-between cells and breaks at the first one that is
                            // taken or has no transporter.
                            for (int i = 0; i < waypointDist - 1; i++)
                            {
                                Slot waypointSlot = FieldAssistant.main.GetSlot(startPoint.x + i + 1, startPoint.y);
                                // A line already recorded on any in-between cell blocks the path,
                                // so a new line cannot cross or overlap one already in the grid.
                                if (transpLines[waypointSlot.x, waypointSlot.y].id > 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                                // A gap also blocks the path: start x=1 and finish x=4 with no
                                // transporter at x=3 return false.
                                int hasTransp = FieldAssistant.main.GetTransporters(waypointSlot.x, waypointSlot.y);
                                if (hasTransp == 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        clearWay = false;
                    }
                }
                // справа налево
                else if (currDirection == LineDirection.RightToLeft)
                {
                    // Same checks as left to right, walking x downward from the start.
                    if (finalPoint.y == startPoint.y)
                    {
                        int waypointDist = startPoint.x - finalPoint.x;
                        if (waypointDist > 0)
                        {
                            for (int i = 0; i < waypointDist - 1; i++)
                            {
                                Slot waypointSlot = FieldAssistant.main.GetSlot(startPoint.x - i - 1, startPoint.y);
                                if (transpLines[waypointSlot.x, waypointSlot.y].id > 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                                int hasTransp = FieldAssistant.main.GetTransporters(waypointSlot.x, waypointSlot.y);
                                if (hasTransp == 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        clearWay = false;
                    }
                }
                // сверху вниз
                else if (currDirection == LineDirection.TopToBottom)
                {
                    // Vertical cases require a shared column. This one walks y downward from the
                    // start.
                    if (finalPoint.x == startPoint.x)
                    {
                        int waypointDist = startPoint.y - finalPoint.y;
                        if (waypointDist > 0)
                        {
                            for (int i = 0; i < waypointDist - 1; i++)
                            {
                                Slot waypointSlot = FieldAssistant.main.GetSlot(startPoint.x, startPoint.y - i - 1);
                                if (transpLines[waypointSlot.x, waypointSlot.y].id > 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                                int hasTransp = FieldAssistant.main.GetTransporters(waypointSlot.x, waypointSlot.y);
                                if (hasTransp == 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        clearWay = false;
                    }
                }
                // снизу вверх
                else if (currDirection == LineDirection.BottomToTop)
                {
                    // Walks y upward from the start, checking the same two conditions on each
                    // in-between cell.
                    if (finalPoint.x == startPoint.x)
                    {
                        int waypointDist = finalPoint.y - startPoint.y;
                        if (waypointDist > 0)
                        {
                            for (int i = 0; i < waypointDist - 1; i++)
                            {
                                Slot waypointSlot = FieldAssistant.main.GetSlot(startPoint.x, startPoint.y + i + 1);
                                if (transpLines[waypointSlot.x, waypointSlot.y].id > 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                                int hasTransp = FieldAssistant.main.GetTransporters(waypointSlot.x, waypointSlot.y);
                                if (hasTransp == 0)
                                {
                                    clearWay = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        clearWay = false;
                    }
                }
            }
            else
            {
                // Both ends on the same cell never form a valid line.
                clearWay = false;
            }

            return clearWay;
        }

        /// <summary>
        /// The values are explicit. An unassigned CurrentLineDirection holds 0, which is
        /// LeftToRight.
        /// </summary>
        public enum LineDirection
        {
            LeftToRight = 0,
            RightToLeft = 1,
            TopToBottom = 2,
            BottomToTop = 3
        }
    }
}
