namespace Game
{
    /// <summary>
    /// The operator whose entry of GameSettings "OperatorPayments" lists the payments allowed; the
    /// entry is found by the kind's name.
    /// </summary>
    public enum OperatorKind
    {
    }
}
