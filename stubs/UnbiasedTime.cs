// Stand-in for the UnbiasedTime plug-in (a clock that device time changes cannot cheat): the
// machine's local time.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() => DateTime.Now;
}
