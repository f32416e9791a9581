/*
 * Supplies the app with a fixed directory of modules, each paired with the educator to contact
 * about it and that person's email address. ModuleContactManager fits into the generic
 * BaseManager<ModuleContact> by overriding Identifier, and adds one method, GetAllModuleContacts.
 * That method builds the whole directory from literal values written in this source rather than
 * reading any stored or remote data. Each call creates a new list and new ModuleContact objects,
 * so calls and callers share no state. The caller awaits the method, receives the finished list,
 * and does any filtering or lookup itself, because this class adds no search by code, name or
 * educator.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Threading.Tasks;
using FENTARO.StudentApp;


namespace FENTARO.StudentApp
{
	/// <summary>
	/// Fixes BaseManager's type argument to ModuleContact. Apart from the Identifier override,
	/// everything it adds is the hard-coded directory below, so changing a contact means editing
	/// these literals and rebuilding; nothing is loaded at run time.
	/// </summary>
	public class ModuleContactManager : BaseManager<ModuleContact>
	{
		/// <summary>
		/// The getter returns the same literal on every read and has no backing field or setter, so
		/// nothing can change it at run time. Any code that reads Identifier through the base type
		/// gets exactly "ModuleContact", so editing this string changes that value for every such
		/// reader.
		/// </summary>
		public override string Identifier { get { return "ModuleContact"; } }

		/// <summary>
		/// Builds and returns the complete directory. The method is marked async but contains no
		/// await, so its body runs to the end synchronously on the caller's thread, and the Task it
		/// returns has already completed by the time the caller sees it. Every call returns the
		/// same 131 entries in the order they are added below. A caller may therefore sort, filter
		/// or remove items freely, because the next call starts again from an empty list.
		/// </summary>
		public async Task<List<ModuleContact>> GetAllModuleContacts()
		{
			// The list starts empty and grows with each Add. The order of the Add calls is the
			// order callers see, so any code that picks entries by index, or shows them without
			// sorting, depends on the order written here.
			var allModuleContacts = new List<ModuleContact>();

			// The first three entries have an empty NQFLevel, and every later entry uses "5", "6"
			// or "7". NQFLevel is a string, so a caller that turns it into a number has to handle
			// the empty case. For example, int.Parse("") throws FormatException, while
			// int.TryParse("", out n) returns false and leaves n at 0.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWELL", ModuleName = "Wellness @ Campus", NQFLevel = "", Educator = "Rita Walsh", EmailAddress = "RitaW@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HESI", ModuleName = "Higher Education Student Information", NQFLevel = "", Educator = "Nora Keller", EmailAddress = "Norak@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HLIB", ModuleName = "Library", NQFLevel = "", Educator = "Walter Kemp", EmailAddress = "WalterK@college.example" });
			// From here on ModuleCode is what tells entries apart; ModuleName, Educator and
			// EmailAddress repeat freely. For example, the educator and address on Advertising 1
			// appear again, word for word, on Advertising 2, the Brand Management 1 and 2 entries
			// and both Marketing Management 1 entries. Changing one person's details means finding
			// and editing every entry that copies them.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HADV11615", ModuleName = "Advertising 1", NQFLevel = "5", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HADV2161", ModuleName = "Advertising 2", NQFLevel = "6", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HADV3A161", ModuleName = "Advertising 3A", NQFLevel = "7", Educator = "Conrad Cole", EmailAddress = "ConradC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HADV3B161", ModuleName = "Advertising 3B", NQFLevel = "7", Educator = "Conrad Cole", EmailAddress = "ConradC@college.example" });
			// Applied Psychology 1 appears twice, under HAPS1161 and HAPS11615, and every other
			// field is the same in both. A lookup by ModuleName finds two matches. Building a
			// Dictionary keyed on ModuleName would throw ArgumentException on the second Add. No
			// ModuleCode repeats anywhere in this list, so keying on the code avoids that.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HAPS1161", ModuleName = "Applied Psychology 1", NQFLevel = "5", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HAPS11615", ModuleName = "Applied Psychology 1", NQFLevel = "5", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			// Codes in this list do not follow one shape: some end in digits only, and some carry
			// a letter such as A, B, C or D. The level is already held in NQFLevel, so callers
			// have no need to pull parts out of the code's characters and can compare codes as
			// whole strings. Every code is upper case, so an exact, case-sensitive match on a code
			// typed in another case finds nothing.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HAPRD161", ModuleName = "Applied Research", NQFLevel = "6", Educator = "Glen Drake", EmailAddress = "GlenD@college.example" });
			// NQFLevel cannot be inferred from the number at the end of ModuleName. Auditing 1 is
			// "6", while most modules numbered 1 are "5". Further down, Project Management 2 is
			// "7", and Taxation 1 and Taxation 2 are both "6".
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HAUD1161", ModuleName = "Auditing 1", NQFLevel = "6", Educator = "Edwin Tate", EmailAddress = "EdwinT@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBAC1161", ModuleName = "Basic Accounting 1", NQFLevel = "5", Educator = "Lionel Stone", EmailAddress = "lionels@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBFB1161", ModuleName = "Basic Finance and Budgeting 1", NQFLevel = "5", Educator = "Lionel Stone", EmailAddress = "lionels@college.example" });
			// Brand Management 1 follows the same pattern as Applied Psychology 1: two codes with
			// the same name, level, educator and address. Among the Brand Management entries only
			// the one numbered 3 has a different contact.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBRD1161", ModuleName = "Brand Management 1", NQFLevel = "5", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBRD11615", ModuleName = "Brand Management 1", NQFLevel = "5", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBRD2161", ModuleName = "Brand Management 2", NQFLevel = "6", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBRD3161", ModuleName = "Brand Management 3", NQFLevel = "7", Educator = "Kate Reed", EmailAddress = "kater@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBCM1161", ModuleName = "Business Communication 1", NQFLevel = "5", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			// Business Management 1 again appears under two codes with identical fields. Counting
			// modules by distinct ModuleName gives a smaller total than counting entries, because
			// each such pair counts once by name and twice by entry.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBMN1161", ModuleName = "Business Management 1", NQFLevel = "5", Educator = "Lionel Stone", EmailAddress = "lionels@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBMN11615", ModuleName = "Business Management 1", NQFLevel = "5", Educator = "Lionel Stone", EmailAddress = "lionels@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBMN2161", ModuleName = "Business Management 2", NQFLevel = "6", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBMN3161", ModuleName = "Business Management 3", NQFLevel = "7", Educator = "Ruth Price", EmailAddress = "RuthP@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBMTH1161", ModuleName = "Business Mathematics 1", NQFLevel = "5", Educator = "Gary Vance", EmailAddress = "GaryV@college.example" });
			// The comma in this ModuleName is part of the value. Code that splits names or writes
			// them into comma-separated output has to quote or escape it, or this one name becomes
			// two fields.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HBLE3161", ModuleName = "Business, Leadership and Ethics for Accountants 3", NQFLevel = "7", Educator = "Sara Moss", EmailAddress = "SaraM@college.example" });
			// Company Law 1 is another pair under two codes. Company Law 2 has only one code and a
			// different contact from level 1.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCML1161", ModuleName = "Company Law 1", NQFLevel = "5", Educator = "Martin Ross", EmailAddress = "Martin@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCML11615", ModuleName = "Company Law 1", NQFLevel = "5", Educator = "Martin Ross", EmailAddress = "Martin@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCML2161", ModuleName = "Company Law 2", NQFLevel = "6", Educator = "Oscar Marsh", EmailAddress = "OscarM@college.example" });
			// The Computer Literacy entries tell modules apart by a bracketed suffix in
			// ModuleName. Matching on the text before the bracket alone would merge several
			// distinct modules into one.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCLP1171", ModuleName = "Computer Literacy 1 (Windows)", NQFLevel = "5", Educator = "Simon Mayer", EmailAddress = "SimonM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCLT1171", ModuleName = "Computer Literacy 1 (Word Processing)", NQFLevel = "5", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCLT1A171", ModuleName = "Computer Literacy 1A (Intro to PC)", NQFLevel = "5", Educator = "Sam Lowe", EmailAddress = "SamL@college.example" });
			// The two Computer Literacy entries numbered 2 carry different levels. The
			// Spreadsheets entry here is "6", while the Word Processing entry on the next line is
			// "5", so the level has to be read from NQFLevel for each entry.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCLT2171", ModuleName = "Computer Literacy 2 (Spreadsheets)", NQFLevel = "6", Educator = "Simon Mayer", EmailAddress = "SimonM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCLP2171", ModuleName = "Computer Literacy 2 (Word Processing)", NQFLevel = "5", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCLT3171", ModuleName = "Computerised Accounting 3 (Pastel)", NQFLevel = "6", Educator = "Colin Meyer", EmailAddress = "ColinM@college.example" });
			// Counselling 1 shares its contact with Wellness @ Campus at the top of the list,
			// which has no level. Grouping entries by Educator can therefore mix general services
			// with graded modules.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCOU1161", ModuleName = "Counselling 1", NQFLevel = "5", Educator = "Rita Walsh", EmailAddress = "RitaW@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HDBP2161", ModuleName = "Database Programming 2", NQFLevel = "6", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			// Economics 1 is another same-name pair under two codes with identical contacts.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HECO1161", ModuleName = "Economics 1", NQFLevel = "5", Educator = "Kate Reed", EmailAddress = "kater@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HECO11615", ModuleName = "Economics 1", NQFLevel = "5", Educator = "Kate Reed", EmailAddress = "kater@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HENG1161", ModuleName = "English 1", NQFLevel = "5", Educator = "Anna Morris", EmailAddress = "annam@college.example" });
			// Entrepreneurship 1 is a same-name pair whose two entries list different educators
			// and addresses. A lookup by name that stops at the first match returns only the
			// HENT1161 contact and never reaches the HENT11615 one. Code that has to show every
			// contact for a module name must collect all matches.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HENT1161", ModuleName = "Entrepreneurship 1", NQFLevel = "5", Educator = "Lionel Stone", EmailAddress = "lionels@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HENT11615", ModuleName = "Entrepreneurship 1", NQFLevel = "5", Educator = "Glen Drake", EmailAddress = "GlenD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HENT2161", ModuleName = "Entrepreneurship 2", NQFLevel = "6", Educator = "Tina Moore", EmailAddress = "tinam@college.example" });
			// Educator is free text and can include a title, as in this entry. Code that groups or
			// compares by Educator treats the titled and untitled forms of a name as different
			// strings.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HENT3161", ModuleName = "Entrepreneurship 3", NQFLevel = "7", Educator = "Dr. Adam Mercer", EmailAddress = "AdamM@college.example" });
			// Event Management 1 is a pair with identical contacts. Its levels 2 and 3 are each
			// split into A and B parts, and the two parts of each level share one contact.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HEVM1161", ModuleName = "Event Management 1", NQFLevel = "5", Educator = "Glen Drake", EmailAddress = "GlenD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HEVM11615", ModuleName = "Event Management 1", NQFLevel = "5", Educator = "Glen Drake", EmailAddress = "GlenD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HEVM2A161", ModuleName = "Event Management 2A", NQFLevel = "6", Educator = "Ruth Price", EmailAddress = "RuthP@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HEVM2B161", ModuleName = "Event Management 2B", NQFLevel = "6", Educator = "Ruth Price", EmailAddress = "RuthP@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HEVM3A161", ModuleName = "Event Management 3A", NQFLevel = "7", Educator = "Sandra Miles", EmailAddress = "SandraM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HEVM3B161", ModuleName = "Event Management 3B", NQFLevel = "7", Educator = "Sandra Miles", EmailAddress = "SandraM@college.example" });
			// The Financial Accounting parts run 1A to 3B. Each level's A and B entries share one
			// contact and one NQFLevel, "5", "6" and "7" in turn.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFAC1A161", ModuleName = "Financial Accounting 1A", NQFLevel = "5", Educator = "Mark Dean", EmailAddress = "MarkD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFAC1B161", ModuleName = "Financial Accounting 1B", NQFLevel = "5", Educator = "Mark Dean", EmailAddress = "MarkD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFAC2A161", ModuleName = "Financial Accounting 2A", NQFLevel = "6", Educator = "George Clark", EmailAddress = "GeorgeC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFAC2B161", ModuleName = "Financial Accounting 2B", NQFLevel = "6", Educator = "George Clark", EmailAddress = "GeorgeC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFAC3A161", ModuleName = "Financial Accounting 3A", NQFLevel = "7", Educator = "Gordon Tully", EmailAddress = "gordont@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFAC3161B", ModuleName = "Financial Accounting 3B", NQFLevel = "7", Educator = "Gordon Tully", EmailAddress = "gordont@college.example" });
			// Financial Management 1A and 1B are both "6" even though they are numbered 1, and
			// they list different contacts. The A and B parts of a level are not guaranteed to
			// share an educator.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFMN1A161", ModuleName = "Financial Management 1A", NQFLevel = "6", Educator = "Colin Meyer", EmailAddress = "ColinM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFMN1B161", ModuleName = "Financial Management 1B", NQFLevel = "6", Educator = "Mark Dean", EmailAddress = "MarkD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFMN2161", ModuleName = "Financial Management 2", NQFLevel = "6", Educator = "George Clark", EmailAddress = "GeorgeC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFMN3161", ModuleName = "Financial Management 3", NQFLevel = "7", Educator = "George Clark", EmailAddress = "GeorgeC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HFMD1161", ModuleName = "Financial Management for Accountants 1", NQFLevel = "6", Educator = "Edwin Tate", EmailAddress = "EdwinT@college.example" });
			// The three HIV-related modules and English 1 share one contact, so a reverse lookup
			// from this address returns all four entries.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HCNM1161", ModuleName = "HIV Care, Nutrition and Management 1", NQFLevel = "5", Educator = "Anna Morris", EmailAddress = "annam@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHIVC1161", ModuleName = "HIV Counselling 1", NQFLevel = "5", Educator = "Anna Morris", EmailAddress = "annam@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHWPT1161", ModuleName = "HIV Workplace Policy and Training 1", NQFLevel = "5", Educator = "Anna Morris", EmailAddress = "annam@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHRD1161", ModuleName = "Human Resource Development 1", NQFLevel = "5", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHRD2161", ModuleName = "Human Resource Development 2", NQFLevel = "6", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHRM1161", ModuleName = "Human Resource Management 1", NQFLevel = "5", Educator = "Sara Moss", EmailAddress = "SaraM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHRM2161", ModuleName = "Human Resource Management 2", NQFLevel = "6", Educator = "Sara Moss", EmailAddress = "SaraM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HHRM3161", ModuleName = "Human Resource Management 3", NQFLevel = "7", Educator = "Henry Ward", EmailAddress = "Henry@college.example" });
			// Industrial Psychology has same-name pairs at both level 1 and level 2, each under a
			// 1161-style and an 11615-style code. Level 3 has only one code and a different
			// contact.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HIND1161", ModuleName = "Industrial Psychology 1", NQFLevel = "5", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HIND11615", ModuleName = "Industrial Psychology 1", NQFLevel = "5", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HIND2161", ModuleName = "Industrial Psychology 2", NQFLevel = "6", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HIND21615", ModuleName = "Industrial Psychology 2", NQFLevel = "6", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HIND3161", ModuleName = "Industrial Psychology 3", NQFLevel = "7", Educator = "Ruth Price", EmailAddress = "RuthP@college.example" });
			// Integrated Marketing Communication 1 is another pair with identical contacts. Level
			// 3 splits into A and B parts that share a contact.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HINT1161", ModuleName = "Integrated Marketing Communication 1", NQFLevel = "5", Educator = "Glen Drake", EmailAddress = "GlenD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HINT11615", ModuleName = "Integrated Marketing Communication 1", NQFLevel = "5", Educator = "Glen Drake", EmailAddress = "GlenD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HINT2161", ModuleName = "Integrated Marketing Communication 2", NQFLevel = "6", Educator = "Ruth Price", EmailAddress = "RuthP@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HINT3A161", ModuleName = "Integrated Marketing Communication 3A", NQFLevel = "7", Educator = "Conrad Cole", EmailAddress = "ConradC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HINT3B161", ModuleName = "Integrated Marketing Communication 3B", NQFLevel = "7", Educator = "Conrad Cole", EmailAddress = "ConradC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HISM1161", ModuleName = "IT Systems Management 1", NQFLevel = "5", Educator = "Sam Lowe", EmailAddress = "SamL@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HISM2161", ModuleName = "IT Systems Management 2", NQFLevel = "6", Educator = "Sam Lowe", EmailAddress = "SamL@college.example" });
			// The ampersand in the Labour Law names is literal text. Any output format that treats
			// & as special has to escape it when these names are written out.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HLLW2161", ModuleName = "Labour Law & Industrial Relations 2", NQFLevel = "6", Educator = "Oscar Marsh", EmailAddress = "OscarM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HLLW3161", ModuleName = "Labour Law & Industrial Relations 3", NQFLevel = "7", Educator = "Megan Nash", EmailAddress = "MeganN@college.example" });
			// Management Accounting runs in A/B pairs over three levels. Each pair shares a
			// contact and an NQFLevel that rises from "5" to "7".
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMAC1A161", ModuleName = "Management Accounting 1A", NQFLevel = "5", Educator = "Colin Meyer", EmailAddress = "ColinM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMAC1B161", ModuleName = "Management Accounting 1B", NQFLevel = "5", Educator = "Colin Meyer", EmailAddress = "ColinM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMAC2A161", ModuleName = "Management Accounting 2A", NQFLevel = "6", Educator = "Gordon Tully", EmailAddress = "gordont@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMAC2B161", ModuleName = "Management Accounting 2B", NQFLevel = "6", Educator = "Gordon Tully", EmailAddress = "gordont@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMAC3A161", ModuleName = "Management Accounting 3A", NQFLevel = "7", Educator = "Edwin Tate", EmailAddress = "EdwinT@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMAC3B161", ModuleName = "Management Accounting 3B", NQFLevel = "7", Educator = "Edwin Tate", EmailAddress = "EdwinT@college.example" });
			// Marketing Management 1 is another same-name pair with identical contacts. Levels 2
			// and 3 share a single contact that differs from level 1.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMKT1161", ModuleName = "Marketing Management 1", NQFLevel = "5", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMKT11615", ModuleName = "Marketing Management 1", NQFLevel = "5", Educator = "BD Hale", EmailAddress = "Hale.bd@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMKT2161", ModuleName = "Marketing Management 2", NQFLevel = "6", Educator = "Kate Reed", EmailAddress = "kater@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMKT3161", ModuleName = "Marketing Management 3", NQFLevel = "7", Educator = "Kate Reed", EmailAddress = "kater@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMKR3161", ModuleName = "Marketing Research 3", NQFLevel = "7", Educator = "Sara Moss", EmailAddress = "SaraM@college.example" });
			// Media Law 1 exists only under its 11615-style code, with no 1161-style twin. One
			// form of code does not imply that the other exists, so callers cannot build one code
			// from the other.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMLW11615", ModuleName = "Media Law 1", NQFLevel = "5", Educator = "Oscar Marsh", EmailAddress = "OscarM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMLW2161", ModuleName = "Media Law 2", NQFLevel = "6", Educator = "Oscar Marsh", EmailAddress = "OscarM@college.example" });
			// Both entries in this pair are "6" even though they are numbered 1 and 2.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMSP1161", ModuleName = "Microsoft Project 1", NQFLevel = "6", Educator = "Sandra Miles", EmailAddress = "SandraM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HMSP2161", ModuleName = "Microsoft Project 2", NQFLevel = "6", Educator = "Sandra Miles", EmailAddress = "SandraM@college.example" });
			// Network Systems 2 has four lettered parts, A to D, all at "6". A and B list one
			// contact and C and D list another, so the letter decides who is returned.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HNTS2A161", ModuleName = "Network Systems 2A", NQFLevel = "6", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HNTS2B161", ModuleName = "Network Systems 2B", NQFLevel = "6", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HNTS2C161", ModuleName = "Network Systems 2C", NQFLevel = "6", Educator = "Sam Lowe", EmailAddress = "SamL@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HNTS2D161", ModuleName = "Network Systems 2D", NQFLevel = "6", Educator = "Sam Lowe", EmailAddress = "SamL@college.example" });
			// The three Praxis entries each have a different contact. Levels "5" and "6" are mixed
			// among them, and the names differ only after the word Praxis.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPRX1161", ModuleName = "Praxis 1", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPRXN2161", ModuleName = "Praxis N2 (N+)", NQFLevel = "6", Educator = "Simon Mayer", EmailAddress = "SimonM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPRXS2161", ModuleName = "Praxis S2 (Oracle)", NQFLevel = "6", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			// Project Management 1 is a same-name pair at "6", and Project Management 2 is at "7".
			// This is one of the places where a module numbered 1 sits above "5".
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPRM1161", ModuleName = "Project Management 1", NQFLevel = "6", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPRM11615", ModuleName = "Project Management 1", NQFLevel = "6", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPRM2161", ModuleName = "Project Management 2", NQFLevel = "7", Educator = "Karen Mills", EmailAddress = "Karenm@college.example" });
			// Public Relations 2A and 2B list different contacts even though they are parts of the
			// same numbered level.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPR1161", ModuleName = "Public Relations 1", NQFLevel = "5", Educator = "Tina Moore", EmailAddress = "tinam@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPR2A161", ModuleName = "Public Relations 2A", NQFLevel = "6", Educator = "Kate Reed", EmailAddress = "kater@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HPR2B161", ModuleName = "Public Relations 2B", NQFLevel = "6", Educator = "Tina Moore", EmailAddress = "tinam@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSPS1161", ModuleName = "Sales and Promotion Practice 1", NQFLevel = "5", Educator = "Conrad Cole", EmailAddress = "ConradC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSHE1161", ModuleName = "Sexuality and HIV Education 1", NQFLevel = "5", Educator = "Tina Moore", EmailAddress = "tinam@college.example" });
			// Socioeconomics 1 is the last same-name pair, again with identical contacts under two
			// codes.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSEC1161", ModuleName = "Socioeconomics 1", NQFLevel = "5", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSEC11615", ModuleName = "Socioeconomics 1", NQFLevel = "5", Educator = "Neil Carter", EmailAddress = "NeilC@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSEC2161", ModuleName = "Socioeconomics 2", NQFLevel = "6", Educator = "Tina Moore", EmailAddress = "tinam@college.example" });
			// The Systems Development entries share one contact across levels 1, 2A and 2B, with
			// NQFLevel "5" and then "6".
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSYD1161", ModuleName = "Systems Development 1", NQFLevel = "5", Educator = "Simon Mayer", EmailAddress = "SimonM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSYD2A161", ModuleName = "Systems Development 2A", NQFLevel = "6", Educator = "Simon Mayer", EmailAddress = "SimonM@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HSYD2B161", ModuleName = "Systems Development 2B", NQFLevel = "6", Educator = "Simon Mayer", EmailAddress = "SimonM@college.example" });
			// Both Taxation entries are "6" and list different contacts, so moving from level 1 to
			// level 2 changes the contact but not NQFLevel.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HTAX1161", ModuleName = "Taxation 1", NQFLevel = "6", Educator = "Mark Dean", EmailAddress = "MarkD@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HTAX2161", ModuleName = "Taxation 2", NQFLevel = "6", Educator = "Edwin Tate", EmailAddress = "EdwinT@college.example" });
			// Technical Systems and Support 1 is the last module before the Work Integrated
			// Learning group. It shares its contact with several computing entries above.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HTSS1171", ModuleName = "Technical Systems and Support 1 (A+)", NQFLevel = "5", Educator = "Susan Bell", EmailAddress = "SusanB@college.example" });
			// The eleven Work Integrated Learning entries all share one educator and address. They
			// differ only in the abbreviation at the end of ModuleName, in ModuleCode and in
			// NQFLevel. The level falls through the group: "7" for this first entry, "6" for the
			// next four and "5" for the last six.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWBCM3171", ModuleName = "Work Integrated Learning BCOMMM", NQFLevel = "7", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWDBM3171", ModuleName = "Work Integrated Learning BDIPBM", NQFLevel = "6", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWDEM3171", ModuleName = "Work Integrated Learning BDIPEM", NQFLevel = "6", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWDFA3171", ModuleName = "Work Integrated Learning BDIPFA", NQFLevel = "6", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWDMM3171", ModuleName = "Work Integrated Learning DIPMM", NQFLevel = "6", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			// These six entries all sit at "5", and their names begin with the same words. Only
			// the final abbreviation or the code separates them, so a search on the shared leading
			// text returns all six.
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWCBM1171", ModuleName = "Work Integrated Learning HCERT BMP", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWCACP1171", ModuleName = "Work Integrated Learning HCERT ACP", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWCHCM1171", ModuleName = "Work Integrated Learning HCERT HACM", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWCMP1171", ModuleName = "Work Integrated Learning HCERT MP", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWCHRD1171", ModuleName = "Work Integrated Learning HCERT HRD", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });
			allModuleContacts.Add(new ModuleContact { ModuleCode = "HWCHRM1171", ModuleName = "Work Integrated Learning HCERT HRM", NQFLevel = "5", Educator = "Jack Vale", EmailAddress = "JackV@college.example" });

			// Returns the list object itself, not a read-only wrapper, so the caller owns it. Each
			// call builds a new list filled with new ModuleContact instances, so changes a caller
			// makes to the list or its items do not carry over into what later calls return.
			return allModuleContacts;
		}
	}
}
