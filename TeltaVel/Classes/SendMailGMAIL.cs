/*
 * Sends a Facture by e-mail, either through MyUtils.SendMail or through Gmail's SMTP server with
 * OAuth2, as chosen by MySettings.Instance.MailOAuth2System. The Gmail path needs prior
 * authorization: GetGoogleCredentialsURL gives the URL the user visits, GMailTokens trades the
 * resulting code for tokens kept in MySettings, and GmailRefreshToken renews them before each
 * send. SendGmail renders the PDF with PDFMake, fills the email.html template and sends it with
 * the PDF attached. SendGmailTest sends a message from a given address to itself.
 */
using DotNetOpenAuth.OAuth2;

using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;

using MimeKit;

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace TeltaVel.Classes
{
    public class SendMailGMAIL 
    {

        //Description: These Are The Credentials To my project
        const string clientID = "GOOGLE_CLIENT_ID";
        const string clientSecret = "GOOGLE_CLIENT_SECRET";
        /// <summary>
        /// Google's OAuth 2.0 authorization and token endpoints; every NativeApplicationClient here
        /// is built against them.
        /// </summary>
        readonly AuthorizationServerDescription server = new AuthorizationServerDescription
        {
            AuthorizationEndpoint = new Uri("https://accounts.google.com/o/oauth2/auth"),
            TokenEndpoint = new Uri("https://accounts.google.com/o/oauth2/token"),
            ProtocolVersion = ProtocolVersion.V20,
        };

        /// <summary>
        /// Full Gmail scope, which Gmail's SMTP server requires for XOAUTH2 login.
        /// </summary>
        private readonly List<string> scope = new List<string> { "https://mail.google.com/" };
        
        /// <summary>
        /// Only builds the authorization URL for the scope; GMailTokens expects the authorization
        /// code obtained there.
        /// </summary>
        public string GetGoogleCredentialsURL()
        {
            var self = new NativeApplicationClient(server, clientID, clientSecret);
            return self.RequestUserAuthorization(scope).AbsoluteUri;
        }

        /// <summary>
        /// Dispatches on the configured system; for any value other than None or Gmail, nothing is
        /// sent.
        /// </summary>
        public void Send(Facture f, string destination, string subject, string message)
        {
            if(MySettings.Instance.MailOAuth2System == MySettings.OAuth2System.None)
            {
                MyUtils.SendMail(f, destination, subject, message);
            }else if(MySettings.Instance.MailOAuth2System == MySettings.OAuth2System.Gmail)
            {
                SendGmail(f, destination, subject, message);
            }
        }
        public void GmailAuth()
        { 
           
            string authorizationUri = GetGoogleCredentialsURL();

        }
        /// <summary>
        /// Exchanges the authorization code at the token endpoint, posting the client secret as a
        /// form parameter. It then switches the mail system to Gmail and stores both tokens, plus
        /// the expiry when Google returns one. The values stay in MySettings.Instance; SaveSettings
        /// is not called here. If the exchange fails, it returns false before any setting changes.
        /// </summary>
        public bool GMailTokens(string authCode)
        {
            try
            {
                var self = new NativeApplicationClient(server, clientID, clientSecret);
                self.ClientCredentialApplicator = ClientCredentialApplicator.PostParameter(clientSecret);
                IAuthorizationState authorization = self.ProcessUserAuthorization(authCode);

                MySettings.Instance.MailOAuth2System = MySettings.OAuth2System.Gmail;
                MySettings.Instance.MailOAuth2AccessToken = authorization.AccessToken;
                MySettings.Instance.MailOAuth2RefreshToken = authorization.RefreshToken;
                if (authorization.AccessTokenExpirationUtc.HasValue)
                {
                    MySettings.Instance.MailOAuth2RefreshTokenExpiry = authorization.AccessTokenExpirationUtc.Value;
                }




                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the authorization state from the stored tokens and expiry and asks Google to
        /// refresh it. On success the new values are written back and saved. Both send methods call
        /// it first, so SMTP receives the renewed access token.
        /// </summary>
        public bool GmailRefreshToken()
        {
            try
            {
                var self = new NativeApplicationClient(server, clientID, clientSecret);
                self.ClientCredentialApplicator = ClientCredentialApplicator.PostParameter(clientSecret);
                var authorization = new AuthorizationState(scope)
                {
                    AccessToken = MySettings.Instance.MailOAuth2AccessToken,
                    AccessTokenExpirationUtc = MySettings.Instance.MailOAuth2RefreshTokenExpiry,
                    RefreshToken = MySettings.Instance.MailOAuth2RefreshToken,
                };

                if (self.RefreshAuthorization(authorization))
                {
                    MySettings.Instance.MailOAuth2System = MySettings.OAuth2System.Gmail;
                    MySettings.Instance.MailOAuth2AccessToken = authorization.AccessToken;
                    MySettings.Instance.MailOAuth2RefreshToken = authorization.RefreshToken;
                    if (authorization.AccessTokenExpirationUtc.HasValue)
                    {
                        MySettings.Instance.MailOAuth2RefreshTokenExpiry = authorization.AccessTokenExpirationUtc.Value;
                    }
                    MySettings.Instance.SaveSettings();
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }
        
        public bool GmailTestAccessToken()
        {

            return true;
        }
        
        /// <summary>
        /// Exceptions from connecting, authenticating, reading email.html or sending are not caught
        /// here and reach the caller.
        /// </summary>
        public void SendGmailTest(string mailFrom)
        {
            GmailRefreshToken();
     
            string accessToken = MySettings.Instance.MailOAuth2AccessToken;

            using (var client = new SmtpClient())
            {
                // On port 587, Auto makes MailKit upgrade the connection with STARTTLS when the
                // server offers it.
                client.Connect("smtp.gmail.com", 587, SecureSocketOptions.Auto);
                // For XOAUTH2, the user name must be the Gmail address the token was issued for.
                var oauth2 = new SaslMechanismOAuth2(mailFrom, accessToken);
                
                client.Authenticate(oauth2);

                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(mailFrom, mailFrom));
                message.To.Add(new MailboxAddress(mailFrom, mailFrom));
                message.Subject = MyUtils.GetText("txtEmailTestEmailTitle");
                var body = new BodyBuilder();
                body.TextBody = MyUtils.GetText("txtEmailTestEmailContent");
                // email.html is read from the application's base directory, and its [[MESSAGE]]
                // marker receives the text.
                string html = File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "email.html"));
                html = html.Replace("[[MESSAGE]]",MyUtils.GetText("txtEmailTestEmailContent"));
                // Converts line breaks throughout the whole template, not only in the inserted
                // text, into HTML breaks.
                html = html.Replace(Environment.NewLine, "<br/>");
                body.HtmlBody = html;
                message.Body = body.ToMessageBody();

                client.Send(message);
                client.Disconnect(true);
            }
        }

        /// <summary>
        /// The PDF is first written to a temporary path. Wait blocks until it is saved, and a
        /// generation failure surfaces there as an AggregateException before any mail connection is
        /// made.
        /// </summary>
        public void SendGmail(Facture f, string destination, string subj, string mesg)
        {
            string file = MyUtils.TempFilename(f.Type, f.RefFacture);
            PDFMake factureCreator = new PDFMake();
            factureCreator.Facture = f;
            factureCreator.GenerateFacture(file).Wait();
            
            
            var emailHtml = File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "email.html"));
            // Unlike the test mail, line breaks in mesg are inserted into the HTML unchanged.
            emailHtml = emailHtml.Replace("[[MESSAGE]]", mesg);

            GmailRefreshToken();

            string accessToken = MySettings.Instance.MailOAuth2AccessToken;

            using (var client = new SmtpClient())
            {
                client.Connect("smtp.gmail.com", 587, SecureSocketOptions.Auto);
                // Authenticates as MailFrom, which is also the sender address, so it must be the
                // account the token was issued for.
                var oauth2 = new SaslMechanismOAuth2(MySettings.Instance.MailFrom, accessToken);

                client.Authenticate(oauth2);

                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(MySettings.Instance.MailFrom, MySettings.Instance.MailFrom));
                // Each comma-separated piece is parsed as one recipient, and empty pieces are dropped.
                foreach(string recipient in destination.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    message.To.Add(MailboxAddress.Parse(recipient.Trim()));
                }
                // Copy addresses go to Bcc and are parsed without trimming; an unparsable address
                // in either list makes MailboxAddress.Parse throw before anything is sent.
                foreach(string carbonCopy in MySettings.Instance.MailCarbonCopy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    message.Bcc.Add(MailboxAddress.Parse(carbonCopy));
                }
                message.Subject = subj;
                var body = new BodyBuilder();
                body.TextBody = mesg;
                body.HtmlBody = emailHtml;
                // Attachment with the file path + creating and/or changing the attachment for what type of file 
                // that it is.
                body.Attachments.Add(file);
               
                message.Body = body.ToMessageBody();

                client.Send(message);
                client.Disconnect(true);
            }
        }


    }
}
