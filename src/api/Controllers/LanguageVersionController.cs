/*
 * Maps listing, lookup, creation and deletion of language versions to api/LanguageVersion routes.
 * Each action goes through a new LanguageVersionHelper, built from a fresh default-constructed
 * first argument and the request-scoped context, and returns that helper's response unchanged.
 */
using context;
using helper;
using Microsoft.AspNetCore.Mvc;
using models;
using response;

namespace controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class LanguageVersionController : ControllerBase
    {
        /// <summary>
        /// Provided per request through dependency injection.
        /// </summary>
        private TestPlatformContext _context { get; set; }

        public LanguageVersionController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getAllLanguageVersions()
        {
            return new LanguageVersionHelper(new(), _context).getAllLanguageVersions();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleLanguageVersion(int id)
        {
            return new LanguageVersionHelper(new(), _context).getSingleLanguageVersion(id);
        }

        /// <summary>
        /// Binds straight to LanguageVersion, whose languageID names its Language. isDeleted is
        /// JsonIgnore'd, so the new row starts out undeleted.
        /// </summary>
        [HttpPost]
        public TestPlatformResponse newLanguageVersion(LanguageVersion body)
        {
            return new LanguageVersionHelper(new(), _context).newLanguageVersion(body);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteLanguageVersion(int id)
        {
            return new LanguageVersionHelper(new(), _context).deleteLanguageVersion(id);
        }
    }
}
