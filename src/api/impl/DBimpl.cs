/*
 * Data access over one TestPlatformContext. Lookups drop rows whose isDeleted is set, creations
 * and updates call SaveChanges at once, and deletion only sets that flag through the shared delete
 * method. The private add method checks the id first, so creating a row with a stored id returns
 * false instead of throwing. Entities returned by the getters stay tracked by the context, which
 * is what lets the update and delete methods change them in place.
 */
using Microsoft.EntityFrameworkCore;
using context;
using models;

namespace impl
{
    public class DBimpl
    {
        private TestPlatformContext _context { get; set; }

        public DBimpl(TestPlatformContext context)
        {
            _context = context;
        }

        // adds the row unless a row with its id is already stored
        private bool add<T>(T row, object id) where T : class
        {
            if (_context.Set<T>().Find(id) != null)
            {
                return false;
            }
            _context.Add(row);
            _context.SaveChanges();
            return true;
        }

        // rows are never removed, only marked as deleted
        private bool delete(object row)
        {
            _context.Entry(row).Property("isDeleted").CurrentValue = true;
            _context.SaveChanges();
            return true;
        }

        public List<Assignment> getAllAssignments()
        {
            // The filtered Include loads only live languages, and the outer Where drops deleted
            // assignments.
            return _context.tbl_assignment.Include(a => a.languages.Where(l => !l.isDeleted)).Where(a => !a.isDeleted).ToList();
        }

        public Assignment? getSingleAssignment(int id)
        {
            return _context.tbl_assignment.Include(a => a.languages.Where(l => !l.isDeleted)).FirstOrDefault(a => a.id == id && !a.isDeleted);
        }

        public bool newAssignment(Assignment assignment)
        {
            return add(assignment, assignment.id);
        }

        /// <summary>
        /// Example: id 5 with a body whose id is 6 returns false, as does an id that is missing or
        /// deleted. SetValues copies only scalar values onto the tracked row, so the languages are
        /// swapped separately. stored was loaded with its languages, which lets SaveChanges work
        /// out which links to add or remove.
        /// </summary>
        public bool updateAssignment(int id, Assignment assignment)
        {
            Assignment? stored = getSingleAssignment(id);
            if (stored == null || id != assignment.id)
            {
                return false;
            }
            _context.Entry(stored).CurrentValues.SetValues(assignment);
            stored.languages = assignment.languages;
            _context.SaveChanges();
            return true;
        }

        public bool deleteAssignment(Assignment assignment)
        {
            return delete(assignment);
        }

        public Attempt? getSingleAttempt(int id)
        {
            // Loaded without Include, so its navigations are filled only if those rows are already
            // tracked.
            return _context.tbl_attempt.FirstOrDefault(a => a.id == id && !a.isDeleted);
        }

        public Attempt? newAttempt(Attempt attempt)
        {
            // Both referenced rows must exist and be live; otherwise nothing is saved and null is
            // returned.
            if (getSingleUserAssignment(attempt.userAssignmentID) == null || getSingleLanguageVersion(attempt.languageVersionID) == null)
            {
                return null;
            }
            _context.tbl_attempt.Add(attempt);
            _context.SaveChanges();
            // After SaveChanges the same instance carries any key that the database assigned.
            return attempt;
        }

        public bool deleteAttempt(Attempt attempt)
        {
            return delete(attempt);
        }

        public List<Language> getAllLanguages()
        {
            return _context.tbl_language.Where(l => !l.isDeleted).ToList();
        }

        public Language? getSingleLanguage(int id)
        {
            return _context.tbl_language.FirstOrDefault(l => l.id == id && !l.isDeleted);
        }

        public bool newLanguage(Language language)
        {
            return add(language, language.id);
        }

        public bool deleteLanguage(Language language)
        {
            return delete(language);
        }

        public List<LanguageVersion> getAllLanguageVersions()
        {
            return _context.tbl_language_version.Where(lv => !lv.isDeleted).ToList();
        }

        public LanguageVersion? getSingleLanguageVersion(int id)
        {
            return _context.tbl_language_version.FirstOrDefault(lv => lv.id == id && !lv.isDeleted);
        }

        public bool newLanguageVersion(LanguageVersion languageVersion)
        {
            return add(languageVersion, languageVersion.id);
        }

        public bool deleteLanguageVersion(LanguageVersion languageVersion)
        {
            return delete(languageVersion);
        }

        public List<Result> getAllResults()
        {
            return _context.tbl_result.Where(r => !r.isDeleted).ToList();
        }

        public Result? getSingleResult(int id)
        {
            return _context.tbl_result.FirstOrDefault(r => r.id == id && !r.isDeleted);
        }

        public bool deleteResult(Result result)
        {
            return delete(result);
        }

        public List<Test> getAllTest()
        {
            return _context.tbl_test.Include(t => t.userAssignments!.Where(ua => !ua.isDeleted)).Where(t => !t.isDeleted).ToList();
        }

        public Test? getSingeTest(int id)
        {
            return _context.tbl_test.Include(t => t.userAssignments!.Where(ua => !ua.isDeleted)).FirstOrDefault(t => t.id == id && !t.isDeleted);
        }

        /// <summary>
        /// Unlike add, this does no id check. Add on the test also queues its new userAssignments,
        /// so they are inserted in the same SaveChanges.
        /// </summary>
        public Test newTest(Test test)
        {
            _context.tbl_test.Add(test);
            _context.SaveChanges();
            return test;
        }

        public bool deleteTest(Test test)
        {
            return delete(test);
        }

        public List<AssignmentUnitTest> getAllUnitTests()
        {
            return _context.tbl_assignment_unit_test.Where(ut => !ut.isDeleted).ToList();
        }

        public AssignmentUnitTest? getSingleUnitTest(int id)
        {
            return _context.tbl_assignment_unit_test.FirstOrDefault(ut => ut.id == id && !ut.isDeleted);
        }

        public bool newUnitTest(AssignmentUnitTest unitTest)
        {
            return add(unitTest, unitTest.id);
        }

        public bool deleteUnitTest(AssignmentUnitTest unitTest)
        {
            return delete(unitTest);
        }

        public List<UserAssignment> getAllUserAssignments()
        {
            return _context.tbl_user_assignment.Where(ua => !ua.isDeleted).ToList();
        }

        public UserAssignment? getSingleUserAssignment(int id)
        {
            return _context.tbl_user_assignment.FirstOrDefault(ua => ua.id == id && !ua.isDeleted);
        }

        /// <summary>
        /// Returns the saved row, or null when its id is already stored.
        /// </summary>
        public UserAssignment? newUserAssignment(UserAssignment userAssignment)
        {
            return add(userAssignment, userAssignment.id) ? userAssignment : null;
        }

        public bool updateUserAssignment(int id, UserAssignment userAssignment)
        {
            UserAssignment? stored = getSingleUserAssignment(id);
            // Same rule as updateAssignment: the route id must match the body's id and name a live
            // row, and only scalar values are copied.
            if (stored == null || id != userAssignment.id)
            {
                return false;
            }
            _context.Entry(stored).CurrentValues.SetValues(userAssignment);
            _context.SaveChanges();
            return true;
        }

        public bool deleteUserAssignment(UserAssignment userAssignment)
        {
            return delete(userAssignment);
        }
    }
}
