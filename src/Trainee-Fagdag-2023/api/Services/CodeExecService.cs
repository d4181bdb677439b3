/*
 * Chooses an execution environment for one attempt. `calculateResult` reloads the attempt with its
 * language version and language, then enqueues a Hangfire job for `JavascriptEnv.exec` with the
 * attempt id and the client's connection id. Languages other than the two JavaScript spellings
 * enqueue nothing. An attempt that cannot be loaded ends the call without enqueuing.
 */
using Hangfire;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using context;
using models;
using executionenv;

namespace services
{
    public class CodeExecService
    {
        private TestPlatformContext _context { get; set; }
        private Attempt _attempt { get; set; }
        public IBackgroundJobClient _backgroundJobClient { get; set; }
        public string _connectionId { get; set; }
        public CodeExecService(TestPlatformContext context, Attempt attempt, IBackgroundJobClient backgroundJobClient, string connectionId)
        {
            _backgroundJobClient = backgroundJobClient;
            _context = context;
            _attempt = attempt;
            _connectionId = connectionId;
        }

        public void calculateResult()
        {
            Attempt attemptEager = null;
            try
            {
                // `Single` throws when there is no attempt, or more than one, with this id. The
                // includes load the language name that the switch reads.
                attemptEager = _context.tbl_attempt
            .Include(a => a.languageVersion).ThenInclude(lv => lv.language)
            .Include(a => a.userAssignment)
            .Single(attempt => attempt.id == _attempt.id);
            }
            catch (Exception)
            {
                Console.WriteLine("hei error");
                return; // could not find attempt with that ID 
            }


            switch (attemptEager.languageVersion.language.name)
            {
                case "Javascript":
                    Console.WriteLine("hei JS" + attemptEager.ToString());
                    // Hangfire stores the attempt id and connection id, and resolves a
                    // `JavascriptEnv` when the job runs.
                    _backgroundJobClient.Enqueue<JavascriptEnv>(jse => jse.exec(attemptEager.id, _connectionId));
                    break;

                case "JavaScript":
                    Console.WriteLine("hei JS" + attemptEager.ToString());
                    _backgroundJobClient.Enqueue<JavascriptEnv>(jse => jse.exec(attemptEager.id, _connectionId));
                    break;
            }
        }




    }

}
