/*
 * Displays one module's assessment results as a collapsible list. Assigning Results builds one row
 * per assessment, then a summary row and sometimes a support note. Tapping the module header shows
 * or hides those rows.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class ModuleDisplay : ContentView
    {
        ModuleResults results;
        public ModuleResults Results
        {
            get { return results; }
            set
            {
                // The setter stores the value and rebuilds the rows at once, so Results must not
                // be assigned null, since Update dereferences it.
                results = value;
                this.Update();
            }
        }

        void Update()
        {
            lblModuleName.Text = this.Results.ModuleName;

            // Rows are sorted by AssessmentCode, so the display order does not depend on the order
            // of the source list.
            foreach (Result r in this.Results.Results.OrderBy(x => x.AssessmentCode))
                rootResults.Children.Add(new ResultDisplay(false, r));

            // The score comes from the first result that has a ModuleFinalMark, or is null if none
            // has one. Access is 0 if any result has Access below 1: for accesses 1, 1 and 0 it is
            // 0, otherwise 1.
            Result result = new Result() { AssessmentCode = "_Module Result", Score = this.Results.Results.Where(r => r.ModuleFinalMark.HasValue).FirstOrDefault()?.ModuleFinalMark, Access = this.Results.Results.Any(r => r.Access < 1) ? 0 : 1};
            rootResults.Children.Add(new ResultDisplay(true, result));

            // The note appears only when some Access is exactly 0. A negative Access zeroes the
            // summary row above but adds no note.
            if (this.Results.Results.Any(r => r.Access == 0))
                rootResults.Children.Add(new Label() { Text = "* Please contact your support centre regarding your results."});
        }

        public ModuleDisplay()
        {
            InitializeComponent();
        }

        void Module_Tapped(object sender, EventArgs e) => this.rootResults.IsVisible = !this.rootResults.IsVisible;
    }
}
