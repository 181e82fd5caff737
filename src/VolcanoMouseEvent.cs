/*
 * Closes GenericMouseEvent over VolcanoMole, so WhackAVolcano's handler receives the clicked
 * volcano.
 */
using SelbeRio.Events;
using SelbeRio.Sound;
using SelbeRio;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

public class VolcanoMouseEvent : GenericMouseEvent<VolcanoMole>
{

}
