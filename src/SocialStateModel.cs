/*
 * Stores the social user's email, which is null until SetEmail runs.
 */
namespace TabTale
{
	public class SocialStateModel
	{
		public string Email { get; private set; }

		public void SetEmail(string email)
		{
			Email = email;
		}
	}
}
