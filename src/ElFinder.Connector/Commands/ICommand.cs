/*
 * Commands run one request and return a response for serialization.
 */
using ElFinder.Connector.Responses;

namespace ElFinder.Connector.Commands
{
    public interface ICommand
    {
        Response Execute();
    }
}
