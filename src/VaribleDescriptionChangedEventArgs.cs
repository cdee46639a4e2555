using System;

namespace torneTec.PlatformAdapterObjects
{
    /// <summary>
    /// Defines the <see cref="VaribleDescriptionChangedEventArgs" />
    /// </summary>
    public class VaribleDescriptionChangedEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VaribleDescriptionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oVariableDescription">The oVariableDescription<see cref="object"/></param>
        public VaribleDescriptionChangedEventArgs(object oVariableDescription)
        {
            // Application is not set here and stays null until assigned after construction.
            VariableDescription = oVariableDescription;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the VariableDescription
        /// </summary>
        public object VariableDescription { get; set; }

        /// <summary>
        /// Gets or sets the Application
        /// </summary>
        public object Application { get; set; }
        #endregion
    }
}
