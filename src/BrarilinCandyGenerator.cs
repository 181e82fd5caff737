/*
 * Returns a random candy prefab on each getElement call and counts the calls in given. Awake must
 * run first to build the randomizer, whose draw starts at 1, hence the minus one.
 */
using UnityEngine;

using SelbeRio.GameUtil;
using SelbeRio.GameUtil.RandomizerRules;

[System.Serializable]
public class BrarilinCandyGenerator : ICandyGenerator {

    public CrushCandyElement[] candiePrefabs;

    public int given = 0;

    private Randomizer candyRandom;

    public void Awake()
    {
        this.candyRandom = new Randomizer(1, this.candiePrefabs.Length, new SemiRandom(1, this.candiePrefabs.Length));
    }

    public override CrushCandyElement getElement()
    {
        ++this.given;

        return this.candiePrefabs[this.candyRandom.getRandom() - 1];        
    }
}
