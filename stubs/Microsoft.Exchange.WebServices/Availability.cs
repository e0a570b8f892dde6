// Stand-in for the EWS managed API, written from the calls of Belveza.Runtime.Wrappers.ExchangeWS:
// requests and results of free/busy, name resolution and group expansion.
using System;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    public class AttendeeInfo
    {
        public string SmtpAddress { get; set; }
        public MeetingAttendeeType AttendeeType { get; set; }
    }

    public class TimeWindow
    {
        internal DateTime Start, End;
        public TimeWindow(DateTime startTime, DateTime endTime) { Start = startTime; End = endTime; }
    }

    public class AvailabilityOptions
    {
        public FreeBusyViewType RequestedFreeBusyView { get; set; }
        public int MergedFreeBusyInterval { get; set; }
    }

    public class GetUserAvailabilityResults
    {
        public List<AttendeeAvailability> AttendeesAvailability { get; } = new List<AttendeeAvailability>();
    }

    public class AttendeeAvailability
    {
        public List<CalendarEvent> CalendarEvents { get; } = new List<CalendarEvent>();
    }

    /// <summary>
    /// Only start, end and status are filled here, while the real CalendarEvent also carries
    /// Details.
    /// </summary>
    public class CalendarEvent
    {
        public DateTime StartTime { get; internal set; }
        public DateTime EndTime { get; internal set; }
        public LegacyFreeBusyStatus FreeBusyStatus { get; internal set; }
    }

    public class ExpandGroupResults
    {
        public EmailAddress[] Members { get; internal set; }
    }

    public class NameResolution
    {
        public EmailAddress Mailbox { get; internal set; }
        public Contact Contact { get; internal set; }
    }

    public class NameResolutionCollection : List<NameResolution> { }
}
