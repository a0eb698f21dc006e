/*
 * Returns whichever of two Severity values has the larger underlying integer, so severities
 * combine by maximum.
 */
using Zalmelin.Security.SecurityHealthCheck.Results;
using System;

namespace Zalmelin.Security.SecurityHealthCheck.Tests.CommandCentre.Controller;

public static class Extensions
{
    public static Severity Max(this Severity thisSeverity, Severity other)
    {
        return (Severity)Math.Max((int)thisSeverity, (int)other);
    }
}
