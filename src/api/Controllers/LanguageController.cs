/*
 * Maps listing, lookup, creation and deletion of languages to api/Language routes. Each action
 * goes through a new LanguageHelper, built from a fresh default-constructed first argument and the
 * request-scoped context, and returns that helper's response unchanged.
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
    public class LanguageController : ControllerBase
    {
        private TestPlatformContext _context { get; set; }

        public LanguageController(TestPlatformContext context)
        {
            _context = context;
        }

        [HttpGet]
        public TestPlatformResponse getAllLanguages()
        {
            return new LanguageHelper(new(), _context).getAllLanguages();
        }

        [HttpGet("{id}")]
        public TestPlatformResponse getSingleLanguage(int id)
        {
            return new LanguageHelper(new(), _context).getSingleLanguage(id);
        }

        /// <summary>
        /// The body binds straight to the Language entity. Its isDeleted is JsonIgnore'd, so a
        /// client cannot set it, and DBimpl.newLanguage refuses an id that is already stored.
        /// </summary>
        [HttpPost]
        public TestPlatformResponse newLanguage(Language body)
        {
            return new LanguageHelper(new(), _context).newLanguage(body);
        }

        [HttpDelete("{id}")]
        public TestPlatformResponse deleteLanguage(int id)
        {
            return new LanguageHelper(new(), _context).deleteLanguage(id);
        }
    }
}
