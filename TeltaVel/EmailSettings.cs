/*
 * Provides a domain-to-SMTP-server lookup that returns null for any input.
 */
namespace TeltaVel
{
    public class EmailSettings
    {
        public string getSmtpServerFromDomain(string domain)
        {
            return null;
        }
    }
}
