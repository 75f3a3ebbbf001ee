/*
 * Exception that keeps the id passed to its constructor in AccorpatosuId. The three constructors
 * set that id alongside no message, a message, or a message and an inner exception.
 */
using System;

namespace SyncMLContract {
  public class SyncMLMergeException : Exception
  {
    public string AccorpatosuId { get; set; }

    /// <summary>
    /// With no message argument, Message holds the default exception text.
    /// </summary>
    public SyncMLMergeException(string patiendId)
    {
      this.AccorpatosuId = patiendId;
    }

    public SyncMLMergeException(string message, string patiendId)
      : base(message)
    {
      this.AccorpatosuId = patiendId;
    }

    public SyncMLMergeException(string message, string patiendId, Exception inner)
      : base(message, inner)
    {
      this.AccorpatosuId = patiendId;
    }
  }
}
