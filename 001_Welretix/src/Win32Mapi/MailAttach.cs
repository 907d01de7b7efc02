/*
 * Holds one mail attachment's position, path and name as public fields.
 */
namespace Win32Mapi
{
    public class MailAttach
    {
        public int position;
        public string path, name;

        public MailAttach()
        {
        }
    }
}
