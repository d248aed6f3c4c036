using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;

namespace ZalreTec.StsDev2008AddIn.CommandHandlers {
    /// <summary>
    /// Base for menu command handlers. The command id comes from a CommandIDAttribute on the
    /// derived class, and Bind registers the command with the menu service.
    /// </summary>
    public abstract class MenuCommandHandler {
        private readonly Package m_package;

        private readonly CommandID m_commandId;

        private OleMenuCommand m_menuCommand;

        private bool m_isBound;

        protected internal MenuCommandHandler(Package package) {
            m_package = package;

            // Find the command id for the attribute
            foreach (Object objAttribute in this.GetType().GetCustomAttributes(false)) {
                var commandIdAttribute = objAttribute as CommandIDAttribute;
                if(commandIdAttribute != null)
                    m_commandId = new CommandID(commandIdAttribute.Guid, (int) commandIdAttribute.Command);
            }
        }

        public CommandID CommandId
        {
            get { return m_commandId; }
        }

        protected Package Package
        {
            get { return m_package; }
        }

        protected IServiceProvider ServiceProvider
        {
            get { return m_package; }
        }

        protected OleMenuCommand MenuCommand
        {
            get { return m_menuCommand; }
        }


        public bool IsBound
        {
            get { return m_isBound; }
        }

        /// <summary>
        /// Called when the command should be executed. Derived classes should override this method to perform the
        /// actual work.
        /// </summary>
        /// <param name="command">The OleMenuCommand representing the command which called this command handler.</param>
        protected virtual void OnExecute(OleMenuCommand command) {}

        /// <summary>
        /// Called when the command's status needs to be determined. Derived classes should override this method if
        /// the command should have any custom behavior during the query status phase.
        /// </summary>
        /// <param name="command">The OleMenuCommand representing the command which called this command handler.</param>
        protected virtual void OnQueryStatus(OleMenuCommand command) {}

        /// <summary>
        /// Called when the command is toggled on or off. Derived classes should override this method if 
        /// the command should have any custom behavior on state changes.
        /// </summary>
        /// <param name="command">The OleMenuCommand representing the command which called this command handler.</param>
        protected virtual void OnChange(OleMenuCommand command) {}

        /// <summary>
        /// Bind quietly does nothing when there is no package or no command service, and IsBound
        /// then stays false. Calling it twice would register the same id twice.
        /// </summary>
        public void Bind() {
            if (m_package == null)
                return;

            // Instantiate the command
            var commandService = ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService == null)
                return;

            // The three callbacks route the shell's execute, change and status-query events to the
            // virtual hooks.
            m_menuCommand = new OleMenuCommand(ExecuteMenuCommandCallback, ChangeCallback,
                                               BeforeStatusQueryCallback, m_commandId);

            commandService.AddCommand(m_menuCommand);
            m_isBound = true;
        }

        /// <summary>
        /// Events whose sender is not an OleMenuCommand are ignored.
        /// </summary>
        private void ExecuteMenuCommandCallback(object sender, EventArgs e) {
            var command = sender as OleMenuCommand;

            if (command != null)
                OnExecute(command);
        }

        private void ChangeCallback(object sender, EventArgs e) {
            var command = sender as OleMenuCommand;

            if (command != null)
                OnChange(command);
        }

        private void BeforeStatusQueryCallback(object sender, EventArgs e) {
            var command = sender as OleMenuCommand;

            if (command != null)
                OnQueryStatus(command);                
        }
    }
}
