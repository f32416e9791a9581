/*
 * Turns a Result into display values: the score text, the assessment code after its prefix, and
 * background and text colours chosen by score band. A score is shown only when Access equals 1;
 * otherwise the text is "?" and the colours are fixed.
 */
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    public class ResultHelper
    {
        public Result Result { get; set; }

        /// <summary>
        /// Private, so a helper is created only with a Result argument, though that argument may
        /// still be null.
        /// </summary>
        ResultHelper() {}

        public ResultHelper(Result result) {
            Result = result;
        }

        public string Score()
        {
            string score = "?";
            if (Result == null) {
                return score;
            }
            if (Result.Access != 1) {
                return score;
            }
            return Result.Score.ToString();
        }

        public string AssessmentCode()
        {
            if (Result == null) {
                return "?";
            }
            // Keeps the text after the first underscore: "ABC_101" gives "101"; with no underscore
            // IndexOf returns -1, so the whole code is kept.
            return Result.AssessmentCode.Substring(Result.AssessmentCode.IndexOf('_') + 1);
        }

        /// <summary>
        /// Bands are checked from the top: at least 75, at least 50, at least 30, then anything
        /// lower; a score of exactly 50 takes the second band. Unlike Score, this reads Result
        /// without a null check.
        /// </summary>
        public Xamarin.Forms.Color ScoreBackgroundColor()
        {
            int greatPass = 75;
            int distinction = 50;
            int pass = 30;
            if (Result.Access != 1)
            {
                return Color.FromRgb(255, 0, 0);
            }
            if (Result.Score >= greatPass)
            {
                return Color.FromRgb(238, 177, 76);
            }
            if (Result.Score >= distinction && Result.Score < greatPass)
            {
                return Color.FromRgb(0, 114, 81);
            }
            if (Result.Score >= pass && Result.Score < distinction)
            {
                return Color.FromRgb(253, 236, 0);
            }
            return Color.FromRgb(209, 66, 77);
        }

        /// <summary>
        /// Uses the same bands as ScoreBackgroundColor, so each text colour pairs with the
        /// background of that band.
        /// </summary>
        public Xamarin.Forms.Color ScoreTextColor()
        {
            int greatPass = 75;
            int distinction = 50;
            int pass = 30;
            if (Result.Access != 1)
            {
                return Color.FromRgb(0, 0, 0);
            }
            if (Result.Score >= greatPass)
            {
                return Color.FromRgb(0, 0, 0);
            }
            if (Result.Score >= distinction && Result.Score < greatPass)
            {
                return Color.FromRgb(252, 226, 32);
            }
            if (Result.Score >= pass && Result.Score < distinction)
            {
                return Color.FromRgb(100, 171, 35);
            }
            return Color.FromRgb(244, 206, 147);
        }
    }
}
