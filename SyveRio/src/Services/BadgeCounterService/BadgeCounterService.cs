/*
 * Holds one process-wide badge count. Each SetCount call stores the value and raises CountChanged
 * with a null sender and the new count, even when the count is unchanged.
 */
namespace SyveRio.Services.BadgeCounterService;

using System;

public static class BadgeCounterService
{
    private static int _count;

    public static int Count
    {
        get => _count;
        private set
        {
            _count = value;
            CountChanged?.Invoke(null, _count);
        }
    }

    public static void SetCount(int count)
    {
        Count = count;
    }

    public static event EventHandler<int> CountChanged;
}
