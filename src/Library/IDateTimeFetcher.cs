/*
 * Supplies a UTC DateTime through an interface, so the time source can be replaced.
 */
using System;

namespace Mana.Library
{
    public interface IDateTimeFetcher
    {
        DateTime UtcDateTime();
    }
}
