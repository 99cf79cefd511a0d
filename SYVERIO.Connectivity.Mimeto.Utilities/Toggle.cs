using System;
using System.Threading;

namespace SYVERIO.Connectivity.Mimeto.Utilities
{
    /// <summary>
    /// This class provides a <see cref="IDisposable"/> threadsafe wrapper around a bool state container.
    /// Basically it allows you to do this,
    /// <code>
    /// using ( var sentry = new Toggle().Set() )
    /// {
    ///   // conditionally execute
    /// }
    /// </code>
    /// and not have to worry about exceptions leaving the state set.
    /// </summary>
    [FeatureAttribute(Feature.LoadOnStartup)]
	public sealed class Toggle
	{
	    /// <summary>
        /// Returns the set state.
        /// </summary>
	    public bool IsSet
	    {
	        // Reads under the same lock as the setter so a value written on another thread is
	        // observed.
	        get
	        {
	            bool lockTaken = false;
				try 
                {
					Monitor.Enter(_stateLock, ref lockTaken);
				    return _isSet;
				}
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(_stateLock);
                    }
                }
	        }
            private set
            {
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(_stateLock, ref lockTaken);
                    _isSet = value;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(_stateLock);
                    }
                }
            }
	    }
        #region Methodes
        /// <summary>
        /// Returns a caller-defined object that when disposed clears the state of the associated toggle.
        /// </summary>
        /// <returns></returns>
        public IDisposable Set()
        {
            // Set does not check whether the toggle is already on; two overlapping helpers share
            // one flag and the first disposal clears it.
            return new Helper(this);
        }
        #endregion
        #region Fields
        private bool _isSet;
	    private readonly Object _stateLock = new object();
        /// <summary>
        /// Helper class to toggle the setting of toggle.
        /// </summary>
        [FeatureAttribute(Feature.LoadOnStartup)]
        private sealed class Helper : IDisposable
        {
            ///<summary>
            /// Initialized a new instance of the toggle.helper class.
            ///</summary>
            public Helper(Toggle toggle)
                {
                    _toggle = toggle;
                    // Setting happens on construction, so the state is on from the moment Set
                    // returns until the helper is disposed.
                    _toggle.IsSet = true;
                }

            /// <summary>
            /// Clears the setting of the associated toggle.
            /// </summary>
            public void Dispose()
            {
                // Guards double disposal so a second Dispose cannot clear a toggle that a later
                // Set has turned on again.
                if (!_disposed)
                {
                    _toggle.IsSet = false;
                    _disposed = true;
                }
            }
            #region Fields
            private bool _disposed = false;
            private readonly Toggle _toggle;
            #endregion
        }
        #endregion
    }
}
