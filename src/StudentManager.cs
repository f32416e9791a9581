/*
 * Manages Student records under the pull query id "allStudent". It adds lookups that query the
 * online table directly rather than the local store, and it refreshes the app's current student
 * after an update to that student.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace FENTARO.StudentApp
{
    public class StudentManager : BaseManager<Student>
    {
        public override string Identifier
        {
            get
            {
                return "Student";
            }
        }

        /// <summary>
        /// The task is returned unstarted, so the query runs only once the caller calls Start; it
        /// yields the first match or null.
        /// </summary>
        public Task<Student> GetStudentsByStudentNo(string sn)
        {
            var run = new Task<Student>(() => AzureService.Instance.Client.GetTable<Student>().Where(a => a.StudentNo == sn)
                .ToListAsync().Result.FirstOrDefault());

            return run;
        }

        /// <summary>
        /// Works like the student number lookup but matches on AuthenticationId; query errors
        /// surface as an AggregateException from the blocking Result when the task is awaited.
        /// </summary>
        public Task<Student> GetStudentsByAuthenticationId(string id)
        {
            var run = new Task<Student>(() =>
            {
                try
                {
                    return AzureService.Instance.Client.GetTable<Student>().Where(a => a.AuthenticationId == id)
                    .ToListAsync().Result.FirstOrDefault();
                }
                catch (Exception)
                { throw; }
            });

            return run;
        }

        public override async Task<bool> UpdateAsync(Student item)
        {
            var run = await base.UpdateAsync(item);
            // When the updated record is the signed-in student, it is reloaded from the local
            // table so App.Instance.CurrentStudent reflects the values after the sync; the method
            // waits for this lookup before returning.
            if (item.Id == App.Instance.CurrentStudent?.Id)
            {
                Task.Run(async () => { App.Instance.CurrentStudent = await AzureService.Instance.StudentManager.Table.LookupAsync(item.Id); }).Wait();
            }
            return run;
        }

    }
}
