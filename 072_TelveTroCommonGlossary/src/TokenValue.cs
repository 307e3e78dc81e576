/*
 * Keeps a token with its value and a default value, all fixed after construction because the
 * setters are private.
 */
namespace TelveTro.Common.Glossary
{
    public class TokenValue
    {
        public TokenValue(string token, string value, string defaultValue)
        {
            Token = token;
            Value = value;
            DefaultValue = defaultValue;
        }

        public string Token { get; private set; }
        public string Value { get; private set; }
        public string DefaultValue { get; private set; }
    }
}
