using Counters;
using UnityEngine;
namespace TargetBehavior
{
    /// <summary>
    /// Calc horizontal move for targets
    /// </summary>
    public class HorizontalSlider
    {
        /// <summary>
        /// States for change next target position
        /// </summary>
        public enum State
        {
            Left,
            Right
        }
        /// <summary>
        /// Current state for change next target position
        /// </summary>
        public static State CurrentState = State.Left;

        /// <summary>
        /// Vector3 for return
        /// </summary>
        static Vector3 TempVector = Vector3.zero;

        /// <summary>
        /// Calc next target position
        /// </summary>
        /// <param name="CurrentPos"></param>
        /// <returns></returns>
        public static Vector3 Motion(Vector3 CurrentPos)
        {
            TempVector = CurrentPos;

            if (CurrentState == State.Left)
            {
                // Speed grows with targets destroyed this round: 5 units/s plus one per target,
                // e.g. 8 units/s after three.
                TempVector.Set(Mathf.MoveTowards(TempVector.x, 21.5f, Time.deltaTime * (5 + CountersMain.Instance._TargetDestroyPerRound)), TempVector.y, TempVector.z);
                // MoveTowards lands exactly on the target value, so the equality check reliably
                // flips direction at ±21.5.
                if (TempVector.x == 21.5f) CurrentState = State.Right;
            }
            else if (CurrentState == State.Right)
            {
                TempVector.Set(Mathf.MoveTowards(TempVector.x, -21.5f, Time.deltaTime * (5 + CountersMain.Instance._TargetDestroyPerRound)), TempVector.y, TempVector.z);
                if (TempVector.x == -21.5f) CurrentState = State.Left;
            }

            return TempVector;
        }
    }
}
