/*
 * Declares the TimerMode and ActivateState enumerations; with no explicit values, members number
 * from zero in declared order.
 */
using pelretix.Apps.RemoveTimer.RemoveTimerServiceReference;
using System;

namespace pelretix.Apps.RemoveTimer
{
    #region TimerMode

    enum TimerMode
    {
        DateTime,
        Span
    }

    #endregion TimerMode

    #region ActivateState

    enum ActivateState
    {
        TimerStarted,
        TimerPaused,
        RemoveFailed
    }

    #endregion ActivateState
}
