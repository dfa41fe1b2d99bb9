/*
 * Base class for the dispose pattern, where explicit disposal and finalization both funnel into
 * one overridable Dispose(bool) with a flag telling which path called it.
 */
using System;

namespace DrFone.iCloudProcess
{
    /// <summary>
    /// Derived classes put their cleanup in an override of Dispose(bool); the base version is
    /// empty, so a class with nothing to release needs no override.
    /// </summary>
    public class DisposableObject: IDisposable
    {
        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~DisposableObject()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        public void Dispose()
        {
            // Nothing guards against repeat calls: every Dispose() call reaches Dispose(true)
            // again, so overrides must tolerate being run more than once.
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
