using System;

/// <summary>
/// Four values sent together as one request's data, e.g. the login's kind, user name, password
/// and user data. CWebService writes it as {"Item1":…,"Item2":…,"Item3":…,"Item4":…}.
/// </summary>
public class du<T1, T2, T3, T4> : Tuple<T1, T2, T3, T4>
{
    public du(T1 item1, T2 item2, T3 item3, T4 item4)
        : base(item1, item2, item3, item4)
    {
    }
}
