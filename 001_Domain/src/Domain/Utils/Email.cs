/*
 * Sends one plain-text, high-priority message by SMTP on port 587 from a sender account fixed
 * inside the method. It shows nomeRemetente as the display name and puts emailRemetente only in
 * Reply-To.
 */
using System.Net.Mail;
using System.Net;
using System.Text;

namespace Pelrifen.Domain.Utils
{
    public class Email
    {
        public bool Enviar(string nomeRemetente, string emailRemetente, string emailDestinatario, string assuntoMensagem, string conteudoMensagem, string arquivoAnexo)
        {
            string smtpServidor = "smtp.hostinger.com";
            string email = "hostmaster@mailer.example";
            string senha = "<SMTP_PASSWORD>";

            System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage { From = new MailAddress(email, nomeRemetente) };

            mail.To.Add(emailDestinatario);
            mail.ReplyToList.Add(emailRemetente);

            mail.Priority = MailPriority.High;

            mail.IsBodyHtml = false;
            mail.Subject = assuntoMensagem;
            mail.Body = conteudoMensagem;

            // arquivoAnexo is a file path; null skips the attachment.
            if (arquivoAnexo != null)
            {
                Attachment anexo = new Attachment(arquivoAnexo);
                mail.Attachments.Add(anexo);
            }

            // ISO-8859-1 replaces characters outside Latin-1 rather than keeping them.
            mail.SubjectEncoding = System.Text.Encoding.GetEncoding("ISO-8859-1");
            mail.BodyEncoding = System.Text.Encoding.GetEncoding("ISO-8859-1");

            SmtpClient smtp = new SmtpClient()
            {
                Credentials = new NetworkCredential(email, senha),
                Host = smtpServidor,
                Port = 587
            };

            // Returns true only when Send completes. Any failure is rethrown as a plain Exception
            // carrying just the message, and the finally block disposes the message and its
            // attachments either way.
            try
            {
                smtp.Send(mail);
               
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                mail.Dispose();
            }
        }
    }
}
