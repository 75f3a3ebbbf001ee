/*
 * Finds a log4net repository whose name equals repoName among all existing ones, creates it if
 * none matches, and then configures it from the XML file with ConfigureAndWatch, so later edits to
 * that file are reapplied.
 */
using log4net;
using log4net.Config;
using log4net.Repository;

namespace Elvetia.Log
{
    public class LoggerManager
    {
        public static void AddToLogger(string repoName, System.IO.FileInfo configFile)
        {
            ILoggerRepository repo = null;
            //lookup current repositories
            ILoggerRepository[] repos = LogManager.GetAllRepositories();
            foreach (ILoggerRepository repository in repos)
            {
                if (repository.Name == repoName)
                {
                    repo = repository;
                    break;
                }
            }

            //create new repository if it doesn't exist, 
            if (repo == null)
            {
                // Both branches make the same configure call; only the creation step differs.
                repo = LogManager.CreateRepository(repoName);
                XmlConfigurator.ConfigureAndWatch(repo, configFile);
            }
            else
            {
                //otherwise configure it
                XmlConfigurator.ConfigureAndWatch(repo, configFile);
            }
        }
    }
}
