/*
 * Animates a short-lived burst of LineRenderer lines and then destroys its own GameObject. For 1.5
 * seconds every point moves toward its target, and after a 0.25-second delay each line's start
 * width pulses between Width and Width / 1.2. After that every width shrinks toward zero, and the
 * object is destroyed as soon as any line reaches zero width.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionLines : MonoBehaviour
{
    //lines
    [System.Serializable]
    public class LineClass
    {
        public LineRenderer Line;
        public List<Vector3> TargetPositions;
        /// <summary>
        /// Needs at least as many entries as TargetPositions, and the LineRenderer needs that many
        /// positions, since both are indexed by the target index.
        /// </summary>
        public List<Vector3> CurrentPositions;
        /// <summary>
        /// Starts at 0, so the width first grows from nothing.
        /// </summary>
        [HideInInspector]public float CurrentWidth;
        public float Width = 8;
        public bool WidthGrow = true;
    }
    public List<LineClass> LineList = new List<LineClass>();
    /// <summary>
    /// Points move at Speed units per second; widths change at Speed / 10 per second.
    /// </summary>
    public float Speed = 1;
    float GrowWaiting = 0.25f;
    float EndTimer = 1.5f;

    public void Update()
    {
        GrowWaiting -= Time.deltaTime;
        EndTimer -= Time.deltaTime;
        if(EndTimer > 0)
        {
            //move
            for(int i = 0; i < LineList.Count; i++)
            {
                for(int p = 0; p < LineList[i].TargetPositions.Count; p++)
                {
                    LineList[i].CurrentPositions[p] = Vector3.MoveTowards(LineList[i].CurrentPositions[p], LineList[i].TargetPositions[p], Time.deltaTime * Speed);
                    LineList[i].Line.SetPosition(p, LineList[i].CurrentPositions[p]);
                }
            }
            //grow - decrease width
            if(GrowWaiting <= 0)
            {
                for(int i = 0; i < LineList.Count; i++)
                {
                    if(LineList[i].WidthGrow)
                    {
                        // Example: with Speed 100 and Width 8, the width grows at 10 per second,
                        // reaches 8 about 1.05 seconds in, and then heads toward 6.67 until
                        // EndTimer runs out.
                        LineList[i].CurrentWidth = Mathf.MoveTowards(LineList[i].CurrentWidth, LineList[i].Width, Time.deltaTime * (Speed / 10));
                        if(LineList[i].CurrentWidth == LineList[i].Width)
                        {
                            LineList[i].WidthGrow = false;
                        }
                    }
                    else
                    {
                        LineList[i].CurrentWidth = Mathf.MoveTowards(LineList[i].CurrentWidth, LineList[i].Width / 1.2f, Time.deltaTime * (Speed / 10));
                        // Rounded to three decimals before comparing, so a width equal to Width /
                        // 1.2 at that precision flips the direction back to growing.
                        if(System.Math.Round(LineList[i].CurrentWidth, 3) == System.Math.Round(LineList[i].Width / 1.2f, 3))
                        {
                            LineList[i].WidthGrow = true;
                        }
                    }
                    LineList[i].Line.startWidth = LineList[i].CurrentWidth;
                }
            }
        }
        else
        {
            for(int i = 0; i < LineList.Count; i++)
            {
                // The shrink uses the same Speed / 10 rate; from 8 at Speed 100 it takes 0.8
                // seconds.
                LineList[i].CurrentWidth = Mathf.MoveTowards(LineList[i].CurrentWidth, 0, Time.deltaTime * (Speed / 10));
                    LineList[i].Line.startWidth = LineList[i].CurrentWidth;
                // A single line reaching zero destroys the whole object, including lines that are
                // still wider.
                if(LineList[i].CurrentWidth == 0)
                {
                    DestroyLine();
                }
            }
        }
    }

    void DestroyLine()
    {
        Destroy(this.gameObject);
    }
}
