/*
 * Derives the Blazor authentication state from a UserData record kept in browser local storage
 * under the key UserData and confirmed by an access token. Login and logout write or remove that
 * record, then raise a state change so the state is read again.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Security.Claims;
using BillingBotWasm.Shared.Services;

namespace BillingBotWasm.Client.Infrastructure;

public class LocalStorageAuthenticationStateProvider : AuthenticationStateProvider
{
	private readonly ILocalStorageService _localStorage;
	private readonly IAccessTokenProvider _accessTokenProvider;

	public LocalStorageAuthenticationStateProvider(ILocalStorageService localStorage, IAccessTokenProvider accessTokenProvider)
	{
		_localStorage = localStorage;
		_accessTokenProvider = accessTokenProvider;
	}

	public async override Task<AuthenticationState> GetAuthenticationStateAsync()
	{
		var userData = await _localStorage.GetItemAsync<UserData>("UserData");

		if (userData != null)
		{
			var token = await _accessTokenProvider.RequestAccessToken();
			var isToken = token.TryGetToken(out var tokenResult);

			if (isToken)
			{
				var claims = new[] {
					new Claim(ClaimTypes.Name, userData.PrimaryUserEmail),
					new Claim(ClaimTypes.NameIdentifier, userData.UserId),
				};
				var scopesAzure = tokenResult.GrantedScopes;
				// The first granted scope becomes the authentication type. With no scopes it is
				// null, and ClaimsIdentity then reports IsAuthenticated as false.
				return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(claims, scopesAzure.FirstOrDefault())));
			}
		}

		// Anonymous state when no UserData is stored or no token could be obtained.
		return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
	}


    public async Task MarkUserAsAuthenticated(UserData userData)
    {
        await _localStorage.SetItemAsync("UserData", userData);
        // Storage is written before the state is re-read, so GetAuthenticationStateAsync sees the
        // new user.
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    public async Task MarkUserAsLoggedOut()
    {
        await _localStorage.RemoveItemAsync("UserData");
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }
}
