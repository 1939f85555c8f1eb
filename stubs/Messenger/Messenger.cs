// Stand-in for the Unify community "Advanced C# Messenger" (not available here). src only calls
// Cleanup, from MessengerHelper on every level load: it drops the events that were not marked
// permanent, and as src adds no events there is none to drop. (MessengerHelper itself lives in src.)
public static class Messenger
{
    public static void Cleanup()
    {
    }
}
