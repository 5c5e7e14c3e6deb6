/*
 * Holds the result of an API call: whether it succeeded, the HTTP status code and the outbound
 * message.
 */
namespace WelneVio.Internals.Networking
{
    class ApiResponse
    {
        public bool IsSuccess { get; set; }
        public int HttpStatus { get; set; }
        public OutboundMessage Message { get; set; }

        public ApiResponse()
        {
            
        }
    }
}
