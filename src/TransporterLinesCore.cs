/*
 * Holds the shared line colors, per-line step counters and segment prefabs that TransporterLine
 * reads through the static Init reference, which Awake assigns.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransporterLinesCore : MonoBehaviour
{
    public static TransporterLinesCore Init { get; set; }

    public int[] LineIds;
    /// <summary>
    /// LineIdSteps, LineColors and LightLineColors are indexed by LineId - 1, so each needs at
    /// least as many entries as the highest line id.
    /// </summary>
    public int[] LineIdSteps;
    public Color[] LineColors;
    public Color[] LightLineColors;

    public GameObject horLine;
    public GameObject vertLine;
    public GameObject horStartLRLine;
    public GameObject horStartRLLine;
    public GameObject horFinalLRLine;
    public GameObject horFinalRLLine;
    public GameObject vertStartTBLine;
    public GameObject vertStartBTLine;
    public GameObject vertFinalTBLine;
    public GameObject vertFinalBTLine;

    private void Awake()
    {
        Init = this;
    }
}
