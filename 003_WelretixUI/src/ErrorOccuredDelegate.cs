/*
 * Delegate type for reporting an exception with its sender and user-facing message.
 */
using System;

namespace Welretix.UI
{
    public delegate void ErrorOccuredDelegate(object sender, Exception ex, string userMessage);
}
