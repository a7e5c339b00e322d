// Stand-in for the AWS SDK's runtime types (Amazon.Runtime): the service exception the save code inspects.
using System;
using System.Net;

namespace Amazon.Runtime
{
	public class AmazonServiceException : Exception
	{
		public AmazonServiceException(string message) : base(message) { }
		public HttpStatusCode StatusCode { get; set; }
		public string ErrorCode { get; set; }
	}
}
