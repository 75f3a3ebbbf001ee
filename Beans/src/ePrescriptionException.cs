/*
 * An exception that carries an ePrescriptionErrorType alongside its message, with the standard
 * constructors and serialization support for that extra value.
 */
using System;

namespace Beans
{
	[Serializable()]
	public class ePrescriptionException : Exception
	{
		/// <summary>
		/// It is set only by the typed constructor or by deserialization; the other constructors
		/// leave it at the enum's default value.
		/// </summary>
		private ePrescriptionErrorType errortype;

		public ePrescriptionException(){}

		public ePrescriptionException(string message): base (message){}

		public ePrescriptionException(string message, Exception inner):base (message, inner){}

		protected ePrescriptionException(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context):base (info, context)
		{
			// Reads the "errortype" key that GetObjectData writes. The two key strings must stay
			// identical, or GetValue throws because the entry is missing.
			errortype = (ePrescriptionErrorType)info.GetValue("errortype", typeof(ePrescriptionErrorType));
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("errortype", errortype);
		}

		public ePrescriptionException(ePrescriptionErrorType errortype, string message):base(message)
		{
			this.errortype = errortype;
		}

		public ePrescriptionErrorType ErrorType 
		{
			get { return errortype; }
		}
	}
}
