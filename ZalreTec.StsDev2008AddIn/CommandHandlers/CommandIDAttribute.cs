/*
 * Attaches a command-set GUID and a numeric command ID to a handler class; MenuCommandHandler
 * reads them by reflection to build its CommandID.
 */
using System;

namespace ZalreTec.StsDev2008AddIn.CommandHandlers {
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandIDAttribute : Attribute {
        private readonly Guid m_commandGuid;
        private readonly uint m_command;

        public CommandIDAttribute(string commandGuidString, uint command) {
            // A malformed GUID string throws FormatException when the attribute is read.
            m_commandGuid = new Guid(commandGuidString);
            m_command = command;
        }

        public Guid Guid
        {
            get { return m_commandGuid; }
        }

        public uint Command
        {
            get { return m_command; }
        }
    }
}
