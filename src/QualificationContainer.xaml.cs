/*
 * Shows one qualification with a collapsible list of its modules. Assigning Qualification sets the
 * name label and rebuilds one ModuleDisplay per module. Tapping the header shows or hides that
 * list.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENTARO.StudentApp
{
    public partial class QualificationContainer : ContentView
    {
        QualificationResultCollection qualification;
        public QualificationResultCollection Qualification
        {
            get { return qualification; }
            set
            {
                // Update runs on every assignment and dereferences the value, so null must not be
                // assigned.
                qualification = value;
                this.Update();
            }
        }

        public QualificationContainer()
        {
            InitializeComponent();
        }

        void Update()
        {
            lblQualificationName.Text = this.Qualification.QualificationName;

            // Clearing first keeps a reassignment from leaving the previous qualification's
            // modules in place.
            slQualificationModules.Children.Clear();
            foreach (ModuleResults m in this.Qualification.Modules)
            {
                // Setting Results in the initializer makes each ModuleDisplay build its own rows
                // straight away.
                slQualificationModules.Children.Add(new ModuleDisplay() { Results = m });
            }
        }

        void Header_Tapped(object sender, EventArgs e) => this.slQualificationModules.IsVisible = !this.slQualificationModules.IsVisible;
    }
}
