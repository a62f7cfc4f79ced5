namespace Controllers.MainManagers
{
    /// <summary>
    /// One error that the game logged: its message and where it happened.
    /// </summary>
    public class GameErrorData
    {
        public string Condition;
        public string StackTrace;

        public GameErrorData(string condition, string stackTrace)
        {
            Condition = condition;
            StackTrace = stackTrace;
        }
    }
}
