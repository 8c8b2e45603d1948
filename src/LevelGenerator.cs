using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Generates level modules in a semi-random way using a lottery.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    /// <summary>
    /// One ticket in a lottery; a prefab with weight w gets w tickets, so its chance is in
    /// proportion to its weight.
    /// </summary>
    struct LotteryEntry
    {
        public GameObject Prefab;
        public int Cost;
        public LotteryEntry(GameObject prefab, int cost)
        {
            Prefab = prefab;
            Cost = cost;
        }
    }

    /// <summary>
    /// A generated group of objects, with the z where it ends, kept so it can be destroyed once
    /// the player is past it.
    /// </summary>
    struct LevelSection
    {
        public int ID;
        public GameObject Container;
        public float EndPosition;
        public LevelSection(int id, GameObject obj, float end)
        {
            ID = id;
            Container = obj;
            EndPosition = end;
        }
    }

    /// <summary>
    /// The size of every ground tile module.
    /// </summary>
    public float TileSize = 10;
    /// <summary>
    /// Reference to the floor tile prefab that the generator uses.
    /// </summary>
    public GameObject FloorTile;
    /// <summary>
    /// Reference to the chair prefab that sits on the sides.
    /// </summary>
    public GameObject Chair;
    /// <summary>
    /// The scene's level modules.
    /// </summary>
    public PooledLevelTile[] TilePool;
    /// <summary>
    /// The scene's sushi modules.
    /// </summary>
    public PooledLevelTile[] SushiPool;
    /// <summary>
    /// The generated base lottery. This should only be regenerated if <see cref="TilePool"/> is modified.
    /// </summary>
    List<LotteryEntry> BaseLottery;
    /// <summary>
    /// The generated sushi lottery. This should only be regenerated if <see cref="SushiPool"/> is modified.
    /// </summary>
    List<LotteryEntry> SushiLottery;
    /// <summary>
    /// Section 0 is the start area; generated sections are numbered from 1.
    /// </summary>
    readonly List<LevelSection> sectionContainers = new List<LevelSection>();
    int sectionNo = 1;
    float nextSectionStart;
    void Start()
    {
        if (TilePool.Length < 1)
        {
            UnityEngine.Debug.LogError("LevelGenerator tile pool is empty.");
        }
        if (SushiPool.Length < 1)
        {
            UnityEngine.Debug.LogError("LevelGenerator sushi pool is empty.");
        }
        BaseLottery = GenerateLottery(TilePool);
        SushiLottery = GenerateLottery(SushiPool);

        GameObject startSection = new GameObject("StartArea");
        startSection.transform.parent = transform;
        // Two plain rows with no gap and no sushi give a flat start that is 2 * TileSize long.
        GenerateFloorRow(startSection.transform, -1, -1);
        GenerateFloorRow(startSection.transform, -1, -1);

        sectionContainers.Add(new LevelSection(0, startSection, 2 * TileSize));

        GenerateSection(GetDifficultyValue(sectionNo));
    }
    void Update()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
        {
            return;
        }
        // A new section is made once the player is within 24 tiles of where the last one ends, so
        // content is built well ahead.
        float startNewSection = nextSectionStart - TileSize * 24;
        if (player.transform.position.z >= startNewSection)
        {
            GenerateSection(GetDifficultyValue(sectionNo));
        }
        // Walking backwards lets RemoveAt run without skipping entries; a section goes once its
        // end is more than 5 tiles behind the player.
        for (int i = sectionContainers.Count - 1; i >= 0; --i)
        {
            if (sectionContainers[i].EndPosition > player.transform.position.z - TileSize * 5)
            {
                continue;
            }
            Destroy(sectionContainers[i].Container);
            sectionContainers.RemoveAt(i);
        }
    }
    List<LotteryEntry> GenerateLottery(PooledLevelTile[] pool)
    {
        var lottery = new List<LotteryEntry>();
        foreach (PooledLevelTile entry in pool)
        {
            // A weight below 1 adds no tickets because the loop below runs zero times.
            if (entry.Weight < 1)
            {
                UnityEngine.Debug.LogWarning("Pool item " + entry.Prefab + " has invalid weight (" + entry.Weight + "). Skipping.");
            }
            for (int i = 1; i <= entry.Weight; ++i)
            {
                lottery.Add(new LotteryEntry(entry.Prefab, entry.Cost));
            }
        }
        if (lottery.Count < 1)
        {
            UnityEngine.Debug.LogError("LevelGenerator lottery pool is empty. Maybe the total weight is zero?");
        }
        return lottery;
    }
    void GenerateSection(int budget)
    {
        var timer = Stopwatch.StartNew();

        GameObject group = new GameObject("Section " + sectionNo);
        Transform groupTr = group.transform;
        groupTr.parent = transform;

        // Sections are filled until the budget is used up, so the last module can take the total
        // below zero.
        int remainingBudget = budget;
        int moduleCount = 0;
        while (remainingBudget > 0)
        {
            // An empty BaseLottery makes Random.Range(0, 0) return 0, and indexing it then throws.
            LotteryEntry ticket = BaseLottery[UnityEngine.Random.Range(0, BaseLottery.Count)];
            // Check if this object would exceed the budget
            if (ticket.Cost > budget)
            {
                continue;
            }
            // Spend the budget.
            remainingBudget -= ticket.Cost;
            // Pretty random way to get a random number from the range [0, 2] to determine the center platform.

            int centerIndex = UnityEngine.Random.Range(0, 3);
            var module = Instantiate(ticket.Prefab);
            module.transform.parent = groupTr;
            // The module sits in lane 0, 1 or 2 at the current row z, and the next call leaves
            // that lane out of the floor row.
            module.transform.position = new Vector3(centerIndex * TileSize, 0, nextSectionStart);
            GenerateFloorRow(groupTr, centerIndex, UnityEngine.Random.Range(0, 3));
            moduleCount++;

            // After each module comes a full row of floor tiles; one time in four it has no sushi,
            // otherwise sushi sits in a random lane.
            GenerateFloorRow(groupTr, -1, UnityEngine.Random.Range(0, 4) == 0 ? -1 : UnityEngine.Random.Range(0, 3));
        }
        // The section records its end z, so it is culled only after the player has passed all of
        // it.
        sectionContainers.Add(new LevelSection(sectionNo, group, nextSectionStart));
        ++sectionNo;

        timer.Stop();
        UnityEngine.Debug.Log(string.Format("Generated section #{0} ({1} budget, {2} modules) in {3:F1} ms", sectionNo - 1, budget, moduleCount, timer.Elapsed.TotalMilliseconds));
    }
    /// <summary>
    /// Lays three lane tiles at nextSectionStart, leaving out lane except and putting sushi in lane
    /// sushi, then moves forward one tile. -1 means none.
    /// </summary>
    void GenerateFloorRow(Transform container, int except = -1, int sushi = -1)
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            bool toRight = UnityEngine.Random.Range(0, 2) == 0;
            var chair = Instantiate(Chair);
            chair.transform.parent = container;
            // Chairs are put 20 units beyond the outer lanes on either side, and turned to face in
            // give or take 45°.
            chair.transform.position = new Vector3(toRight ? TileSize * 2 + 20 : -20, -19.5f, nextSectionStart);
            chair.transform.rotation = Quaternion.Euler(0, (toRight ? 90 : -90) + UnityEngine.Random.Range(-45f, 45f), 0);
        }
        for (int i = 0; i < 3; ++i)
        {
            if (i == except)
            {
                continue;
            }
            var tile = Instantiate(i == sushi ? SushiLottery[UnityEngine.Random.Range(0, SushiLottery.Count)].Prefab : FloorTile);
            tile.transform.parent = container;
            tile.transform.position = new Vector3(i * TileSize, 0, nextSectionStart);
        }

        nextSectionStart += TileSize;
    }
    /// <summary>
    /// Budget grows by a quadratic step: 10, 35, 85, 160, that is 10 + 25 * n(n-1)/2 for section n.
    /// The recursion goes as deep as the section number.
    /// </summary>
    int GetDifficultyValue(int level)
    {
        if (level == 1)
        {
            return 10;
        }
        return GetDifficultyValue(level - 1) + (level - 1) * 25;
    }
}
