using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Benchmark built exclusively to compare running times of both Coroutines. This class compares the time for executing in two ways:
/// - First as coroutine benchmark.
/// - Second as plain loop benchmark.
/// 
/// In the first method running, a list of values is returned as the result of the 'loop' execution whereas in the second method the
/// result is a list of tiles.
/// The method to compare defined in this class corresponds to the TilemapTool.GetTilesInSector (loopVersion = false) and SHTileModel.GetTilesInSector
/// (loopVersion = true).
/// 
/// In order to compare correctly, you have to make sure that:
///		- Coroutine control and Loop control > UB_GameEngine. Otherwise the set to compare could have been shared by other asynchornous methods messing the results. This is achieved since they are defined with updateOrder to -10 and +10.
/// </summary>
public class Benchmark : MonoBehaviour
{
    /// <summary>
    /// Amount of seconds for waiting until first start.
    /// </summary>
    public float InitialDelay = 2.0f;

    /// <summary>
    /// Amount of iterations to repeat each benchmark.
    /// </summary>
    public int NumberOfIterationr = 100;

    /// <summary>
    /// Position of the tile from which the benchmark will expand
    /// </summary>
    public Vector2 TilePosition;

    /// <summary>
    /// Range of tile movements.
    /// </summary>
    public int Range = 4;

    // Use this for initialization
    void Start()
    {
        m_initialTile = GameModel.Instance.Grid.GetTile((int)TilePosition.x, (int)TilePosition.y) as SHTileModel;
        m_timeStarted = Time.time;

        // The buffer is sized from the grid's tile count before benchmark A calls TilemapTools.
        PS3.TilemapTools.CreateBuffer(GameModel.Instance.Grid.Count);
        m_watch = new Stopwatch();

    }

    // Update is called once per frame
    void Update()
    {
        // Runs A after InitialDelay, then B after another InitialDelay, each once. A finish time
        // of 0 means "not run yet".
        if (Time.time >= m_timeStarted + InitialDelay)
        {
            if (!m_benchmarkAWorking && m_benchmarkAFinishTime == 0 && !m_benchmarkBWorking)
            {
                Debug.Log("Launching first benchmark!");
                StartCoroutine(Benchmark_A());
            }

            // StartCoroutine runs A up to its yield within this call, so A has already reset
            // m_timeStarted. B therefore waits a further delay; with a delay of 2 and A at t=2, B
            // starts near t=4.
            if (!m_benchmarkBWorking && m_benchmarkBFinishTime == 0 && !m_benchmarkAWorking && Time.time >= m_timeStarted + InitialDelay)
            {
                Debug.Log("Launching second benchmark!");
                StartCoroutine(Benchmark_B());
            }
        }
    }

    IEnumerator Benchmark_A()
    {
        m_watch.Reset();
        m_watch.Start();

        m_benchmarkAWorking = true;
        // All iterations run inside one frame before the yield. Only the Stopwatch measures them,
        // because Time.time does not advance.
        for (int i = 0; i < NumberOfIterationr; i++)
        {
            // Only the last iteration's result is kept for the log.
            m_resultA = PS3.TilemapTools.GetTilesInSector(GameModel.Instance.Grid, m_initialTile, -45, 45, Range, 0);
        }


        m_benchmarkAFinishTime = Time.time;
        m_benchmarkAWorking = false;

        m_watch.Stop();

        // Restarts the delay so that B begins InitialDelay seconds later.
        m_timeStarted = Time.time;

        Debug.Log("Finished benchmark A after " + m_watch.ElapsedMilliseconds + " ms with the following result: " + ResultToString(m_resultA));
        yield return null;
    }

    IEnumerator Benchmark_B()
    {
        m_watch.Reset();
        m_watch.Start();

        m_benchmarkBWorking = true;
        for (int i = 0; i < NumberOfIterationr; i++)
        {
            m_resultB = m_initialTile.GetTilesInSector(SHModel.Instance, -45, 45, Range, 0);
        }

        m_benchmarkBFinishTime = Time.time;
        m_benchmarkBWorking = false;

        m_watch.Stop();

        Debug.Log("Finished benchmark B after " + m_watch.ElapsedMilliseconds + " ms with the following result: " + ResultToString(m_resultB));
        yield return null;
    }

    private static string ResultToString(System.Collections.IEnumerable result)
    {
        string message = "Result = [";
        // Every element is cast to SHTileModel, so an element of any other type throws. Null
        // entries are skipped.
        foreach (SHTileModel element in result)
        {
            if (element != null)
            {
                // Leaves a trailing comma, e.g. "Result = [(1,2),(3,4),]".
                message += string.Format("({0},{1}),", element.IPos, element.JPos);
            }
        }
        message += "]";

        return message;
    }

    bool m_benchmarkAWorking = false;
    bool m_benchmarkBWorking = false;
    float m_benchmarkAStartTime = 0;
    float m_benchmarkAFinishTime = 0;
    float m_benchmarkBStartTime = 0;
    float m_benchmarkBFinishTime = 0;
    float m_timeStarted = 0;

    GarroTix.NetworkedCombatSystem.SHTileModel m_initialTile;
    bool m_statsShown = false;
    Stopwatch m_watch;

    IEnumerable<SHTileModel> m_resultA;
    System.Collections.ArrayList m_resultB;
}
