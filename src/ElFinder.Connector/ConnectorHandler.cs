/*
 * Serves connector HTTP requests. The cmd parameter picks a command, the other request parameters
 * go to its constructor, and the command's response is written back as JavaScriptSerializer JSON.
 * Unknown commands end with status 400 and an empty body.
 */
using System.Web;
using System.Web.Script.Serialization;
using ElFinder.Connector.Commands;
using ElFinder.Connector.Responses;

namespace ElFinder.Connector
{
    public class ConnectorHandler : IHttpHandler
    {
        /// <summary>
        /// The handler keeps no per-request state in fields, so one instance can serve many
        /// requests.
        /// </summary>
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest request = context.Request;
            ICommand command;
            switch (request["cmd"])
            {
                case "archive":
                    // Repeated targets[] values come from the request indexer as one
                    // comma-separated string, which is the form Archive takes.
                    command = new Archive(request["current"], request["type"], request["targets[]"]);
                    break;
                case "extract":
                    command = new Extract(request["current"], request["target"]);
                    break;
                case "tmb":
                    command = new Tmb(request["current"]);
                    break;
                default:
                    context.Response.StatusCode = 400;
                    return;
            }
            Response response = command.Execute();
            if (response.ContentType == ContentType.Json)
            {
                context.Response.ContentType = "application/json";
            }
            context.Response.Write(new JavaScriptSerializer().Serialize(response));
        }
    }
}
