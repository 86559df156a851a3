/*
 * Result types returned by every client call: the HTTP status and, for the generic form, the
 * deserialized body. Failures, including local exceptions, appear as non-2xx codes, mostly 500.
 */
using System.Net;

namespace Dratavo.ServiceClients
{
	public
	class ServiceResponse<T>
	{
		public HttpStatusCode StatusCode
		{
			get;
			set;
		}

		/// <summary>
		/// Left at the default value of T when the call failed or returned a non-2xx status.
		/// </summary>
		public T Response
		{
			get;
			set;
		}

		public
		ServiceResponse
		( HttpStatusCode statusCode )
		{
			StatusCode = statusCode;
		}

		public
		ServiceResponse
		( HttpStatusCode statusCode, T response )
		{
			StatusCode = statusCode;
			Response = response;
		}

		public
		bool
		Success
		{
			get
			{
				// Covers 200 through 299: 204 succeeds, while 301 and 500 do not.
				return StatusCode >= HttpStatusCode.OK && StatusCode < HttpStatusCode.MultipleChoices;
			}
		}
	}

	public
	class ServiceResponse
	{
		public HttpStatusCode StatusCode
		{
			get;
			set;
		}

		public
		ServiceResponse
		( HttpStatusCode statusCode )
		{
			StatusCode = statusCode;
		}

		public
		bool
		Success
		{
			get
			{
				return StatusCode >= HttpStatusCode.OK && StatusCode < HttpStatusCode.MultipleChoices;
			}
		}
	}
}
