/// <summary>
/// Pairs a web request with its failure text; both start null.
/// </summary>
public class RequestState
{
	public System.Net.WebRequest webRequest;			// The actual network request
	public string errorMessage;				// A reason/explanation for failure or null
	
	public RequestState()
	{
		this.webRequest = null;
		this.errorMessage = null;
	}
}
