/*
 * An exception that carries a status code, a text, a ReferUrl and a ButtonText alongside the base
 * message. Each value can be changed later through its property.
 */
using System;
namespace WelreTia
{
	[Serializable]
	public class FunctionException : Exception
	{
		private int statusCode;
		private string text;
		private string referUrl;
		private string buttonText;
		public int StatusCode
		{
			get
			{
				return this.statusCode;
			}
			set
			{
				this.statusCode = value;
			}
		}
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
		public string ReferUrl
		{
			get
			{
				return this.referUrl;
			}
			set
			{
				this.referUrl = value;
			}
		}
		public string ButtonText
		{
			get
			{
				return this.buttonText;
			}
			set
			{
				this.buttonText = value;
			}
		}
		/// <summary>
		/// Chains with a null inner exception, so InnerException stays null.
		/// </summary>
		public FunctionException(int statusCode, string message, string ru)
			: this(statusCode, message, ru, null)
		{
		}
		/// <summary>
		/// Text starts equal to the base Message. ButtonText stays null until it is set through its
		/// property.
		/// </summary>
		public FunctionException(int statusCode, string message, string ru, Exception inner)
			: base(message, inner)
		{
			this.statusCode = statusCode;
			this.text = message;
			this.referUrl = ru;
		}
		/// <summary>
		/// Forwards the serialization info and context to the base Exception.
		/// </summary>
		protected FunctionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
