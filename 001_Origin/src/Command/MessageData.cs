/*
 * Queue message body that holds a command type name, the command as serialized text and the send
 * time.
 */
using System;
using Origin;

namespace Origin.Command
{
    public class MessageData
    {
        public MessageData()
        {
        }

        public string Type { get; set; }

        public string Data { get; set; }

        public DateTime Time { get; set; }
    }
}
