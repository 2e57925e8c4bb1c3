/*
 * Base of every command result; ContentType tells the handler which header to set.
 */
namespace ElFinder.Connector.Responses
{
    public enum ContentType
    {
        Json
    }

    public abstract class Response
    {
        public abstract ContentType ContentType { get; }
    }
}
