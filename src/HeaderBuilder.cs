/*
 * Fluent builder for request headers: each method sets one header in the dictionary and returns
 * the builder, so calls chain and repeating a call overwrites the earlier value.
 */
using System.Collections.Generic;

public class HeaderBuilder
{
    public Dictionary<string, string> header = new Dictionary<string, string>();
    public HeaderBuilder() { }

    public HeaderBuilder ContentType(string value)
    {
        header["Content-Type"] = value;
        return this;
    }
    public HeaderBuilder GameKey(string value)
    {
        header["X-Api-Key"] = value;
        return this;
    }
    public HeaderBuilder SessionId(string value)
    {
        header["Session-Id"] = value;
        return this;
    }
}
