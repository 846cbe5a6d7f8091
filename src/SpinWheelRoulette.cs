using UnityEngine;

namespace UI
{
    /// <summary>
    /// The Roulette number ring (38 pockets, 37 standing for 00): it is set on the drawn number and
    /// keeps the number it shows.
    /// </summary>
    public class SpinWheelRoulette : MonoBehaviour
    {
        /// <summary>
        /// The drawn number as the screen sets it (37 for 00).
        /// </summary>
        public int temp;
        public int pockets = 38;

        private float angle;

        /// <summary>
        /// The number the ring shows; empty until it is set.
        /// </summary>
        public string number { get; private set; } = string.Empty;

        public void startRotationImmediate(string number, int wheelIndex)
        {
            int pocket;
            if (!int.TryParse(number, out pocket))
            {
                return;
            }
            float target = (360f / pockets) * (pocket % pockets);
            float add = target - angle;
            if (add < 0f)
            {
                add += 360f;
            }
            LeanTween.cancel(gameObject);
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, add, 0f);
            angle = target;
            this.number = number;
        }
    }
}
