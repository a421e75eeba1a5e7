/*
 * Builds a notification from a string array that has already been split, and exposes its id, type
 * and argument list. Index 1 is parsed as the integer id and index 2 as a NotificationMessageType
 * name. Index 3 holds comma-separated arguments, and every piece is trimmed. Index 0 is not read.
 */
using System;
using System.Collections.Generic;

namespace EvteLio.SpaceHulk.Multiplayer
{
    public class NotificationMessage
    {
        private int id = -1;
        private NotificationMessageType type;

        private List<string> arguments;

        /// <summary>
        /// The array needs at least four elements. A non-numeric id throws FormatException, and an
        /// unknown type name makes Enum.Parse throw. Example: {_, " 12 ", "TurnStarted", "a, b"}
        /// gives id 12, type TurnStarted and arguments [a, b].
        /// </summary>
        private NotificationMessage(string[] notificationSplit)
        {
            id = Convert.ToInt32(notificationSplit[1].Trim());

            type = (NotificationMessageType)Enum.Parse(typeof(NotificationMessageType), notificationSplit[2].Trim());

            arguments = new List<string>();

            // An empty index 3 still yields one empty argument, because Split on an empty string
            // returns one element.
            string[] argumentSplit = notificationSplit[3].Split(',');
            foreach(string s in argumentSplit)
                arguments.Add(s.Trim());
        }

        public int Id
        {
            get { return id; }
        }

        public NotificationMessageType Type
        {
            get { return type; }
        }

        public List<string> Arguments
        {
            get { return arguments; }
        }

        public static NotificationMessage FromStringArray(string[] notificationSplit)
        {
            NotificationMessage notification = new NotificationMessage(notificationSplit);
            return notification;
        }

        public override string ToString()
        {
            string s = id + ":" + type + "\n";
            foreach(string arg in arguments)
                s += "arg: " + arg + "\n";
            return s;
        }
    }
}
