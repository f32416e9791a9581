/*
 * Comparers for sorting model lists. Each orders by one text field and breaks ties with the next
 * field, using ordinal comparison.
 */
using System;
using System.Collections.Generic;

namespace FENTARO.StudentApp
{
    public class CampusDefaultComparer : IComparer<PrirorixCampus>
    {
        public int Compare(PrirorixCampus x, PrirorixCampus y)
        {
            // Ordinal compares character codes, so "Zulu" sorts before "amber", and a null name
            // sorts before any text.
            var byProvince = string.Compare(x.Province, y.Province, StringComparison.Ordinal);
            return byProvince != 0 ? byProvince : string.Compare(x.CampusName, y.CampusName, StringComparison.Ordinal);
        }
    }

    public class ModuleContactDefaultComparer : IComparer<ModuleContact>
    {
        public int Compare(ModuleContact x, ModuleContact y)
        {
            var byModule = string.Compare(x.ModuleName, y.ModuleName, StringComparison.Ordinal);
            return byModule != 0 ? byModule : string.Compare(x.Educator, y.Educator, StringComparison.Ordinal);
        }
    }

    public class ResultDefaultComparer : IComparer<Result>
    {
        public int Compare(Result x, Result y)
        {
            // Results group by qualification, then by module code, then by assessment code, so a
            // module's assessments sit together.
            var byQualification = string.Compare(x.Qualification, y.Qualification, StringComparison.Ordinal);
            if (byQualification != 0)
                return byQualification;
            var byModule = string.Compare(x.ModuleCode, y.ModuleCode, StringComparison.Ordinal);
            return byModule != 0 ? byModule : string.Compare(x.AssessmentCode, y.AssessmentCode, StringComparison.Ordinal);
        }
    }
}
