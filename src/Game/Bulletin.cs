namespace Game
{
    /// <summary>
    /// A notice of the activity list, of some kind, shown while it is available.
    /// </summary>
    public class Bulletin
    {
        /// <summary>
        /// The kinds are not named by the client.
        /// </summary>
        public enum Kind
        {
        }

        public Kind m_Kind;
        public bool IsAvaliable { get; set; }
    }
}
