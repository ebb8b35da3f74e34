/*
 * Defines serializable exception types for a C++ module that fails to load. The handler variant
 * keeps two exceptions: the primary one as InnerException and a later one, raised while handling
 * it, as NestedException. The nested exception travels through serialization under the key
 * "NestedException". GetObjectData writes that key and the protected constructor reads it back, so
 * both sides must use the same key. ToString lays out the type, the message and both exception
 * texts between start and end markers.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;

#pragma warning disable 1591

namespace CrtImplementationDetails
{
	/// <summary>
	/// Plain exception type with the three usual constructor shapes, including the serialization
	/// one, so instances can be rebuilt from a SerializationInfo.
	/// </summary>
	[global::System.Serializable]
	internal class Exception : global::System.Exception
	{
		protected Exception(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		public Exception(string message, global::System.Exception innerException)
			: base(message, innerException)
		{
		}

		public Exception(string message)
			: base(message)
		{
		}
	}

	[global::System.Serializable]
	internal class ModuleLoadException : global::System.Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		public ModuleLoadException(string message, global::System.Exception innerException)
			: base(message, innerException)
		{
		}

		public ModuleLoadException(string message)
			: base(message)
		{
		}
	}

	[global::System.Serializable]
	internal class ModuleLoadExceptionHandlerException : global::CrtImplementationDetails.ModuleLoadException
	{
		private global::System.Exception nestedException;

		/// <summary>
		/// Placeholder 0 is the runtime type, 1 the message, 2 the primary (inner) exception text
		/// and 3 the nested exception text.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		protected ModuleLoadExceptionHandlerException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			// Reads the key written in GetObjectData; if the key is absent,
			// SerializationInfo.GetValue throws.
			NestedException = (global::System.Exception)info.GetValue("NestedException", typeof(global::System.Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, global::System.Exception innerException, global::System.Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}

		public global::System.Exception NestedException
		{
			get
			{
				return nestedException;
			}
			set
			{
				nestedException = value;
			}
		}

		/// <summary>
		/// A null inner exception, nested exception or message each becomes an empty string, so the
		/// markers still appear with nothing between them.
		/// </summary>
		public override string ToString()
		{
			string innerText;
			if (InnerException != null)
			{
				innerText = InnerException.ToString();
			}
			else
			{
				innerText = string.Empty;
			}
			string nestedText;
			if (NestedException != null)
			{
				nestedText = NestedException.ToString();
			}
			else
			{
				nestedText = string.Empty;
			}
			string messageText;
			if (Message != null)
			{
				messageText = Message;
			}
			else
			{
				messageText = string.Empty;
			}
			return string.Format(formatString, GetType(), messageText, innerText, nestedText);
		}

		[global::System.Security.SecurityCritical]
		public override void GetObjectData(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
		{
			// The base call stores the standard exception fields first, and the nested exception
			// is added alongside them under its own key.
			base.GetObjectData(info, context);
			info.AddValue("NestedException", NestedException, typeof(global::System.Exception));
		}
	}
}
