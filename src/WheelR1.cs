using UnityEngine;

namespace UI
{
    /// <summary>
    /// The Roulette wheel: it idles at a slow turn while betting is open, and on a draw spins with
    /// the ball shown until the ball settles on the drawn number.
    /// </summary>
    public class WheelR1 : MonoBehaviour
    {
        public Transform ball;
        public float spinTime = 8f;

        /// <summary>
        /// The number the ball rests on; empty until a draw.
        /// </summary>
        public string luckyNo { get; private set; } = string.Empty;

        /// <summary>
        /// One full turn every speed seconds, until stopped.
        /// </summary>
        public void StartWheelSpin(int speed)
        {
            LeanTween.cancel(gameObject);
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 360f, speed).setLoopType(LeanTweenType.animationCurve);
        }

        public void StopWheelSpin()
        {
            LeanTween.cancel(gameObject);
        }

        /// <summary>
        /// The draw: the wheel turns and the ball comes to rest on luckyNo; then a win opens the
        /// screen's win dialog.
        /// </summary>
        public void SpinWheelSeq1(string luckyNo, int totalWon)
        {
            StopWheelSpin();
            this.luckyNo = string.Empty;
            ball.gameObject.SetActive(true);
            LeanTween.rotateAroundLocal(gameObject, Vector3.back, 3 * 360f, spinTime).setOnComplete(() =>
            {
                this.luckyNo = luckyNo;
                if (totalWon > 0)
                {
                    FindObjectOfType<GameR>().ShowWindialog(totalWon.ToString());
                }
            });
        }

        /// <summary>
        /// A new round: no ball, no number, the wheel still.
        /// </summary>
        public void ResetWheel()
        {
            StopWheelSpin();
            ball.gameObject.SetActive(false);
            luckyNo = string.Empty;
        }
    }
}
