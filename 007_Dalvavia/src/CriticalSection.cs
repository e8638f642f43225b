using Dalvavia;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Dalvavia
{
  /// <summary>
  /// Class that supports a global mutex with safe timeouts (System.TimeoutException)
  /// </summary>
	public class CriticalSection
	{
    private Mutex mutex;
		private string _Name;
    private bool Owned;

		public CriticalSection(string MutexName)
		{
			// The "Global\" prefix makes the mutex visible across all sessions on the machine, not
			// only the caller's.
			_Name = string.Format("Global\\{0}", MutexName);
      bool createdNew = false;
      mutex = new Mutex( false, _Name, out createdNew );

      try
      {
        // Only the creator sets the ACL; granting Everyone Modify and Synchronize lets processes
        // under other accounts wait on and release it.
        if (createdNew)
        {
          var securitySettings = new MutexSecurity();
          var allowEveryoneRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
          MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow);
          securitySettings.AddAccessRule(allowEveryoneRule);
          mutex.SetAccessControl(securitySettings);
        }
      }
      catch (Exception) { /*Perhaps SE_SECURITY_NAME Privilege required (only if you change the access control of a mutex you did not create)*/ }
		}

    const int DefaultTimeout = 1000 * 60 * 5; // 5 minutes

    ~CriticalSection()
		{
      // The finalizer runs on the finalizer thread, which does not own the mutex, so releasing
      // there fails and the exception is ignored, since throwing from a finalizer ends the process.
      if (Owned)      
        try
        {
          mutex.ReleaseMutex();
        }
        catch (Exception)
        {
          // The mutex stays owned by its original thread and is abandoned when that thread exits.
        }
    }

    private readonly string eventSourceName = "LTD_debug";

    public string Name { get { return _Name; } }

    public void Begin()
    {
      Begin(CriticalSection.DefaultTimeout);
    }

    public void Begin( int millisecondsTimeout)
    {
      try
      {
        this.Owned = mutex.WaitOne(millisecondsTimeout);
        if (this.Owned == false)          
            throw new System.TimeoutException(string.Format("Timeout waiting for {0} mutex", _Name));
      }
      catch (AbandonedMutexException)
      {
        // An abandoned mutex is still acquired by this wait, so ownership is taken and protected
        // state may be inconsistent.
        this.Owned = true;
      }
    }

    public bool End()
    {
      // Returns false without touching the mutex when Begin did not acquire it or End was already
      // called.
      if (Owned)
      {
        mutex.ReleaseMutex();
        Owned = false;
        return true;
      }
      return false;
    }

	}
}
