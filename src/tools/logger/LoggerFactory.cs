/*
 * Maps a logger id string to a new Logger instance and passes the repository to the loggers that
 * take one. FileLogger gets no repository.
 */
namespace sytazo.tools.logger
{
    static class LoggerFactory
    {
        public static Logger Get(string id, EA.Repository repo)
        {
            switch (id)
            {
                case "0":
                    return new NoneLogger(repo);
                case "19":
                    return new TabLogger(repo);
                case "21":
                    return new FileLogger();
                case "38":
                    return new MessageBoxLogger(repo);
                case "43":
                    return new TestLogger(repo);
                // Unknown ids and a null id both fall back to the silent logger.
                default:
                    return new NoneLogger(repo);
            }
        }
    }
}
