/*
 * Supplies the app's fixed campus list: GetAllCampuses builds a fresh list of 46 PrirorixCampus
 * objects in code and returns it through a task, without any storage or network access.
 * CampusManager fits into BaseManager by giving "PrirorixCampus" as its Identifier. Each entry
 * sets only CampusName, StreetAddress1, Province and TelNumber, so every other property keeps its
 * default value. Entries are grouped by Province, and the list keeps the order in which they are
 * added.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FENTARO.StudentApp.Models;

namespace FENTARO.StudentApp
{
    /// <summary>
    /// Inherits from BaseManager with PrirorixCampus as its model type; none of the code here reads
    /// or writes through the base, so any behaviour beyond the campus list comes from the base
    /// class.
    /// </summary>
    public class CampusManager : BaseManager<PrirorixCampus>
    {
        /// <summary>
        /// Returns the same constant on every read, matching the model class name; changing it
        /// changes the key the base class sees for this manager.
        /// </summary>
        public override string Identifier
        {
            get { return "PrirorixCampus"; }
        }

        /// <summary>
        /// Marked async but awaits nothing, so the body runs to completion on the caller's thread
        /// and the returned task has already finished. Every call allocates new objects, so a
        /// caller that edits or sorts the result does not affect later calls. The result is never
        /// null or empty.
        /// </summary>
        public async Task<List<PrirorixCampus>> GetAllCampuses()
        {
            // The list starts empty and grows by one Add per campus; no initial capacity is given,
            // so it resizes as the 46 entries go in.
            List<PrirorixCampus> ret = new List<PrirorixCampus>();

            // The number in StreetAddress1 and the last digits of TelNumber follow each entry's
            // one-based position: this first entry uses 1 and 0001, and the 46th uses 46 and 0046.
            // An entry inserted in the middle would break that pattern unless the later entries
            // are renumbered.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Alberton",
                StreetAddress1 = "1 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0001"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Bedfordview",
                StreetAddress1 = "2 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0002"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Benoni",
                StreetAddress1 = "3 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0003"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Braamfontein",
                StreetAddress1 = "4 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0004"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Germiston",
                StreetAddress1 = "5 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0005"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Johannesburg",
                StreetAddress1 = "6 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0006"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Kempton Park",
                StreetAddress1 = "7 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0007"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Krugersdorp",
                StreetAddress1 = "8 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0008"
            });
            // CampusName can hold punctuation, such as the spaced hyphen here, so code that splits
            // or matches on names must take the whole string as it stands.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Maponya Mall - Soweto",
                StreetAddress1 = "9 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0009"
            });
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Orange Grove",
                StreetAddress1 = "10 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0010"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Pretoria Arcadia",
                StreetAddress1 = "11 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0011"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Pretoria North",
                StreetAddress1 = "12 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0012"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Randburg",
                StreetAddress1 = "13 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0013"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Roodepoort",
                StreetAddress1 = "14 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0014"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Rosebank",
                StreetAddress1 = "15 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0015"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Sandton Media House",
                StreetAddress1 = "16 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0016"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Springs",
                StreetAddress1 = "17 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0017"
            });

            // This is the last of the eighteen Gauteng entries, which fill positions 1 to 18; the
            // Gauteng block is in alphabetical order by CampusName.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Vereeniging",
                StreetAddress1 = "18 Sample Street",
                Province = "Gauteng",
                TelNumber = "000 000 0018"
            });

            // Free State begins here with two entries, positions 19 and 20. Province values are
            // plain strings, so any filter on them must match this exact spelling and casing.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Bloemfontein",
                StreetAddress1 = "19 Sample Street",
                Province = "Free State",
                TelNumber = "000 000 0019"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Welkom",
                StreetAddress1 = "20 Sample Street",
                Province = "Free State",
                TelNumber = "000 000 0020"
            });

            // Western Cape has five entries, positions 21 to 25, in alphabetical order within the
            // group.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Bellville",
                StreetAddress1 = "21 Sample Street",
                Province = "Western Cape",
                TelNumber = "000 000 0021"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Cape Town",
                StreetAddress1 = "22 Sample Street",
                Province = "Western Cape",
                TelNumber = "000 000 0022"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "George",
                StreetAddress1 = "23 Sample Street",
                Province = "Western Cape",
                TelNumber = "000 000 0023"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Paarl",
                StreetAddress1 = "24 Sample Street",
                Province = "Western Cape",
                TelNumber = "000 000 0024"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Somerset West",
                StreetAddress1 = "25 Sample Street",
                Province = "Western Cape",
                TelNumber = "000 000 0025"
            });


            // Kwazulu-Natal is written with a lower-case z and a hyphen in all eight of its
            // entries (positions 26 to 33), so a comparison against any other spelling would miss
            // the whole group.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Durban City",
                StreetAddress1 = "26 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0026"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Ladysmith",
                StreetAddress1 = "27 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0027"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Newcastle",
                StreetAddress1 = "28 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0028"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Pietermaritzburg",
                StreetAddress1 = "29 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0029"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Port Shepstone",
                StreetAddress1 = "30 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0030"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Richards Bay",
                StreetAddress1 = "31 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0031"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Stanger",
                StreetAddress1 = "32 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0032"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Umhlanga",
                StreetAddress1 = "33 Sample Street",
                Province = "Kwazulu-Natal",
                TelNumber = "000 000 0033"
            });

            // Eastern Cape holds four entries, positions 34 to 37.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "East London",
                StreetAddress1 = "34 Sample Street",
                Province = "Eastern Cape",
                TelNumber = "000 000 0034"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Port Elizabeth",
                StreetAddress1 = "35 Sample Street",
                Province = "Eastern Cape",
                TelNumber = "000 000 0035"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Queenstown",
                StreetAddress1 = "36 Sample Street",
                Province = "Eastern Cape",
                TelNumber = "000 000 0036"
            });

            // Unlike most groups, Eastern Cape is not alphabetical, because Mthatha comes after
            // Queenstown. Code that needs sorted names should sort the result instead of relying
            // on insertion order.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Mthatha",
                StreetAddress1 = "37 Sample Street",
                Province = "Eastern Cape",
                TelNumber = "000 000 0037"
            });

            // Northern Cape has only this entry, position 38, so grouping by province yields a
            // one-item group here.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Kimberley",
                StreetAddress1 = "38 Sample Street",
                Province = "Northern Cape",
                TelNumber = "000 000 0038"
            });

            // North West has three entries, positions 39 to 41.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Klerksdorp",
                StreetAddress1 = "39 Sample Street",
                Province = "North West",
                TelNumber = "000 000 0039"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Potchefstroom",
                StreetAddress1 = "40 Sample Street",
                Province = "North West",
                TelNumber = "000 000 0040"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Rustenburg",
                StreetAddress1 = "41 Sample Street",
                Province = "North West",
                TelNumber = "000 000 0041"
            });

            // Limpopo lists Tzaneen before Polokwane, so this group is not alphabetical either.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Tzaneen",
                StreetAddress1 = "42 Sample Street",
                Province = "Limpopo",
                TelNumber = "000 000 0042"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Polokwane",
                StreetAddress1 = "43 Sample Street",
                Province = "Limpopo",
                TelNumber = "000 000 0043"
            });

            // Mpumalanga has two entries, positions 44 and 45.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Witbank",
                StreetAddress1 = "44 Sample Street",
                Province = "Mpumalanga",
                TelNumber = "000 000 0044"
            });

            ret.Add(new PrirorixCampus()
            {
                CampusName = "Nelspruit",
                StreetAddress1 = "45 Sample Street",
                Province = "Mpumalanga",
                TelNumber = "000 000 0045"
            });

            // The final entry puts Tanzania in the Province field, so grouping or filtering by
            // Province treats it as a group of its own alongside the others.
            ret.Add(new PrirorixCampus()
            {
                CampusName = "Dar Es Salaam",
                StreetAddress1 = "46 Sample Street",
                Province = "Tanzania",
                TelNumber = "000 000 0046"
            });

            // By Province the returned list holds Gauteng 18, Kwazulu-Natal 8, Western Cape 5,
            // Eastern Cape 4, North West 3, Free State, Limpopo and Mpumalanga 2 each, and
            // Northern Cape and Tanzania 1 each, for 46 in total.
            return ret;
        }
    }
}
