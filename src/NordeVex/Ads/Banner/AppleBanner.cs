/*
 * Implements IBannerAd as a banner that reports itself unsupported, zero-sized and never loaded.
 * setup marks it invalid, and the other operations only call enforceValidity or do nothing, so no
 * ad is ever requested or shown.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NordeVex.Ads.Banner {
public class AppleBanner : IBannerAd {
	protected Vector2 m_size = Vector2.zero;

	public AppleBanner(Dictionary<string, object> settings, Util.BannerPosition position, params string[] ids) : base(settings, position, ids) {}
	#region overrides
	
	/// <summary>
	/// Unlike AdmobBanner, which reads ids[0], nothing here uses the ids.
	/// </summary>
	protected override bool RequiresArgs { get { return false; } }
	
	public override bool IsSupported { get { return false; } }
	
	public override Vector2 Size { get { return Vector2.zero; } }
	
	#region IBannerAd implementation
	
	protected override void setup (Dictionary<string, object> settings, params string[] ids)
	{
		// Invalid from the start, so show, hide and reload call enforceValidity on an invalid
		// wrapper.
		m_is_valid = false;
		return;
	}
	
	#endregion
	
	protected override void init ()
	{
		return;
	}
	
	protected override void hookupCallbacks ()
	{
	}
	
	protected override void unhookCallbacks ()
	{
	}
	
	public override void show ()
	{
		enforceValidity();
		return;
	}
	
	public override void hide ()
	{
		enforceValidity();
		return;
	}
	
	public override bool isLoaded ()
	{
		// Always false, since no ad is ever requested.
		return false;
	}
	
	public override void reload ()
	{
		enforceValidity();
		return;
	}
	
	public override void destroy ()
	{
	}
	
	#endregion
	
	#region callbacks
	
	protected void onBannerWasLoaded (){
		IsLoading = false;
	}
	
	protected void onBannerWasClicked (){
	}
	
	#endregion
}

}
