/*
 * Builds one horizontal row: a label with the assessment code that takes the spare width, and a
 * ResultsLabel holding the score. The score's background and text colours come from ResultHelper
 * and are passed as hex strings.
 */
using Xamarin.Forms;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// One assessment row, or the module result row, with its score in ResultHelper's colours.
    /// </summary>
    public class ResultDisplay : ContentView
    {
        public ResultDisplay(bool isModuleResult, Result result)
        {
            var helper = new ResultHelper(result);
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        // The code label is bold only for the module result row, and FillAndExpand
                        // pushes the score label to the right edge.
                        Text = helper.AssessmentCode(),
                        FontAttributes = isModuleResult ? FontAttributes.Bold : FontAttributes.None,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    new ResultsLabel
                    {
                        Text = helper.Score(),
                        BoxColor = helper.ScoreBackgroundColor().ToHex(),
                        TextColor = helper.ScoreTextColor().ToHex()
                    }
                }
            };
        }
    }
}
