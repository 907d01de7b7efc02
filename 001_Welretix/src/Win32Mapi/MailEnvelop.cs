/*
 * Plain holder for one message's id, from, subject, date, unread flag and atts number.
 */
using System;

namespace Win32Mapi
{
    public class MailEnvelop
    {
        public string id, from, subject;
        public DateTime date;
        public bool unread;
        public int atts;

        public MailEnvelop()
        {
        }
    }
}
