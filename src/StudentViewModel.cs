/*
 * Exposes a student record looked up by id in the student manager's table. It loads lazily on the
 * first read of Student and stays cached until StudentId changes or a property refresh is
 * requested.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace FENTARO.StudentApp
{
    public class StudentViewModel : BaseViewModel
    {
        private string _studentId;
        private Student _student;

        public string StudentId
        {
            get
            {
                return _studentId;
            }
            set
            {
                _studentId = value;
                _student = null;
                SetPropertyChanged("Student");
            }
        }

        public Student Student
        {
            get
            {
                if (_student == null && this.StudentId != null)
                    Task.Run(async () => _student = await AzureService.Instance.StudentManager.Table.LookupAsync(StudentId)).Wait();
                return _student;

            }
            set { _student = value; }
        }

        public override void NotifyPropertiesChanged([CallerMemberName] string caller = "")
        {
            // Dropping the cache makes the next read of Student look it up again.
            _student = null;
            SetPropertyChanged("Student");
            base.NotifyPropertiesChanged(caller);
        }
    }
}
