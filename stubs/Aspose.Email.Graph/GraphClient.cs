// Stand-in for Aspose.Email's Graph client (Aspose.Email.Clients.Graph.GraphClient / IGraphClient, paid, not
// to be had) and the token provider interface it takes: hands on to the Microsoft Graph SDK, against the
// service named by MACMBOX_GRAPH_URL (the replacement in stubs/GraphServer; unset: the real one), with the
// provider's token. Resource Users with an empty ResourceId is the signed-in user ("me").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions.Authentication;

namespace Aspose.Email.Clients
{
    public interface ITokenProvider : IDisposable
    {
        OAuthToken GetAccessToken();
        OAuthToken GetAccessToken(bool ignoreExistingToken);
    }
    public class OAuthToken { public string Token { get; } public OAuthToken(string token) { Token = token; } }
}

namespace Aspose.Email.Clients.Graph
{
    public enum ResourceType { Users }
    public class CalendarInfo { public string Name { get; set; } public string ItemId { get; set; } }
    public class CalendarInfoCollection : List<CalendarInfo> { }

    public interface IGraphClient
    {
        ResourceType Resource { get; set; }
        string ResourceId { get; set; }
        string BaseAddress1 { get; }
        List<MailFolder> ListFolders();
        CalendarInfoCollection ListCalendars();
        CalendarInfo CreateCalendar(CalendarInfo calendar);
        Aspose.Email.Mapi.MapiCalendar CreateCalendarItem(string calendarId, Aspose.Email.Mapi.MapiCalendar item);
    }

    public class GraphClient : IGraphClient
    {
        class Tokens : IAccessTokenProvider
        {
            public ITokenProvider P;
            public Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object> context = null, CancellationToken ct = default) => Task.FromResult(P.GetAccessToken().Token);
            public AllowedHostsValidator AllowedHostsValidator { get; } = new AllowedHostsValidator();
        }
        GraphServiceClient c;
        public ResourceType Resource { get; set; }
        public string ResourceId { get; set; }
        public string BaseAddress1 => Environment.GetEnvironmentVariable("MACMBOX_GRAPH_URL") ?? "https://graph.microsoft.com/v1.0";

        public static IGraphClient GetClient(ITokenProvider tokenProvider, string tenantId) =>
            new GraphClient { c = new GraphServiceClient(new BaseBearerTokenAuthenticationProvider(new Tokens { P = tokenProvider }), Environment.GetEnvironmentVariable("MACMBOX_GRAPH_URL")) };

        static T Wait<T>(Task<T> t) => t.GetAwaiter().GetResult();
        bool Me => string.IsNullOrEmpty(ResourceId);
        public List<MailFolder> ListFolders() => Wait(Me ? c.Me.MailFolders.GetAsync() : c.Users[ResourceId].MailFolders.GetAsync()).Value;
        public CalendarInfoCollection ListCalendars()
        {
            var r = new CalendarInfoCollection();
            r.AddRange(Wait(Me ? c.Me.Calendars.GetAsync() : c.Users[ResourceId].Calendars.GetAsync()).Value.Select(k => new CalendarInfo { Name = k.Name, ItemId = k.Id }));
            return r;
        }
        public CalendarInfo CreateCalendar(CalendarInfo calendar)
        {
            var body = new Microsoft.Graph.Models.Calendar { Name = calendar.Name };
            var k = Wait(Me ? c.Me.Calendars.PostAsync(body) : c.Users[ResourceId].Calendars.PostAsync(body));
            return new CalendarInfo { Name = k.Name, ItemId = k.Id };
        }
        // The appointment becomes an event of that calendar.
        public Aspose.Email.Mapi.MapiCalendar CreateCalendarItem(string calendarId, Aspose.Email.Mapi.MapiCalendar item)
        {
            DateTimeTimeZone T(DateTime d) => new DateTimeTimeZone { DateTime = d.ToString("yyyy-MM-ddTHH:mm:ss"), TimeZone = "UTC" };
            var e = new Event { Subject = item.Subject, Location = new Location { DisplayName = item.Location }, IsAllDay = item.IsAllDay, Start = T(item.StartDate), End = T(item.EndDate),
                Body = new ItemBody { Content = item.BodyHtml ?? item.Body, ContentType = item.BodyHtml != null ? BodyType.Html : BodyType.Text } };
            Wait(Me ? c.Me.Calendars[calendarId].Events.PostAsync(e) : c.Users[ResourceId].Calendars[calendarId].Events.PostAsync(e));
            return item;
        }
    }
}
