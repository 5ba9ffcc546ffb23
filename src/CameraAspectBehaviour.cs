/*
 * Positions registered napkin objects for the current screen shape. AddNapkin sorts napkins into
 * left and right lists. AspectReposition classifies Camera.main.aspect and applies the matching
 * left or right offset pair to every napkin. AspectRepositionOne does the same for a single item.
 * Both store the result in the static Aspect field, and the lists exist only after Awake runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraAspectBehaviour : MonoBehaviour
{
    /// <summary>
    /// Filled only by AddNapkin and never cleared, so a napkin added twice gets its offsets set
    /// twice.
    /// </summary>
    private List<GR_Alignment> LeftNapkins;
    private List<GR_Alignment> RightNapkins;
    [Header("for 16:10")]
    public Vector2 rightOffsets16t10;
    public Vector2 leftOffsets16t10;
    [Header("for 16:9")]
    public Vector2 rightOffsets16t9;
    public Vector2 leftOffsets16t9;
    [Header("for 4:3")]
    public Vector2 rightOffsets4t3;
    public Vector2 leftOffsets4t3;

    public static Aspects Aspect;
    public static CameraAspectBehaviour Instance;

    private void Awake()
    {
        Instance = this;
        LeftNapkins = new List<GR_Alignment>();
        RightNapkins = new List<GR_Alignment>();
    }

    public void AddNapkin(GR_Alignment napkin, bool isRight)
    {
        if (isRight)
        {
            RightNapkins.Add(napkin);
        }
        else
        {
            LeftNapkins.Add(napkin);
        }
    }

    public void AspectReposition()
    {
        // Truncates the aspect to an integer in hundredths: 16:9 (1.777…) gives 177, 4:3 (1.333…)
        // gives 133, and 16:10 (1.6) gives 160.
        var aspectPercent = (int)(Camera.main.aspect * 100);
        // The bands are checked in order: wide is 171 to 179, 4:3 is 130 to 140, and 16:10 is 159
        // to 170, so 170 lands in 16:10 and 180 falls through to other.
        if (aspectPercent == 177 || (aspectPercent < 180 && aspectPercent > 170))
        {
            Aspect = Aspects.wide;
            Reposition(LeftNapkins, leftOffsets16t9);
            Reposition(RightNapkins, rightOffsets16t9);
        }
        else if (aspectPercent == 133 || (aspectPercent <= 140 && aspectPercent >= 130))
        {
            Aspect = Aspects.iPad;
            // Only the 4:3 case sets scale, to a uniform 0.9; no branch resets it, so napkins keep
            // 0.9 after a later call with another aspect.
            Rescaling(LeftNapkins, 0.9f);
            Rescaling(RightNapkins, 0.9f);
            Reposition(LeftNapkins, leftOffsets4t3);
            Reposition(RightNapkins, rightOffsets4t3);
        }
        else if (aspectPercent == 160 || (aspectPercent <= 170 && aspectPercent >= 159))
        {
            Aspect = Aspects.t1610;
            Reposition(LeftNapkins, leftOffsets16t10);
            Reposition(RightNapkins, rightOffsets16t10);
        }
        else
        {
            // Unmatched ratios, such as 150 or 200, get zero offsets.
            Aspect = Aspects.other;
            Reposition(LeftNapkins, Vector2.zero);
            Reposition(RightNapkins, Vector2.zero);
        }
    }

    /// <summary>
    /// Uses the same bands as AspectReposition but changes only the given item and does not add it
    /// to either list.
    /// </summary>
    public void AspectRepositionOne(GR_Alignment item, bool isRight)
    {
        var aspectPercent = (int)(Camera.main.aspect * 100);
        if (aspectPercent == 177 || (aspectPercent < 180 && aspectPercent > 170))
        {
            Aspect = Aspects.wide;
            if (isRight)
            {
                RepositionOne(item, rightOffsets16t9);
            }
            else
            {
                RepositionOne(item, leftOffsets16t9);
            }
        }
        else if (aspectPercent == 133 || (aspectPercent <= 140 && aspectPercent >= 130))
        {
            Aspect = Aspects.iPad;
            if (isRight)
            {
                RepositionOne(item, rightOffsets4t3);
                RescalingOne(item, 0.9f);
            }
            else
            {
                RepositionOne(item, leftOffsets4t3);
                RescalingOne(item, 0.9f);
            }
        }
        else if (aspectPercent == 160 || (aspectPercent <= 170 && aspectPercent >= 159))
        {
            Aspect = Aspects.t1610;
            if (isRight)
            {
                RepositionOne(item, rightOffsets16t10);
            }
            else
            {
                RepositionOne(item, leftOffsets16t10);
            }
        }
        else
        {
            Aspect = Aspects.other;
            if (isRight)
            {
                RepositionOne(item, Vector2.zero);
            }
            else
            {
                RepositionOne(item, Vector2.zero);
            }
        }
    }

    private void Reposition(List<GR_Alignment> items, Vector2 offset)
    {
        foreach (var item in items)
        {
            item.SetOffsets(offset.x, offset.y);
        }
    }

    private void Rescaling(List<GR_Alignment> items, float value)
    {
        foreach (var item in items)
        {
            // Sets an absolute scale, so repeated calls do not compound.
            item.transform.localScale = new Vector3(value, value, value);
        }
    }

    private void RepositionOne(GR_Alignment item, Vector2 offset)
    {
        item.SetOffsets(offset.x, offset.y);
    }

    private void RescalingOne(GR_Alignment item, float value)
    {
        item.transform.localScale = new Vector3(value, value, value);
    }
}
