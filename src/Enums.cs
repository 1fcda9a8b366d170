namespace UndoIt
{
    public static class Enums
    {
        /// <summary>
        /// Whether one file or the checked files are being recovered.
        /// </summary>
        public enum RecoveryType
        {
            Single,
            Multiple
        }
    }
}
