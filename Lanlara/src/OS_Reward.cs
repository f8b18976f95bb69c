/*
 * A serializable reward record with helpers that build localized name and description text. The
 * TextManager keys are chosen by reward_type. Item rewards use keys built from item_code, coins
 * and bills insert qty into their template, and commander coupons use fixed keys. Any other type
 * returns null. ToString serializes the record to JSON.
 */
using System;

[Serializable]
public class OS_Reward {
	public enum REWARDS_TYPE
	{
		coins,
		bills,
		commander_coupon,
		item
	}
	
	public string pr_id;
	public REWARDS_TYPE reward_type;
	public int qty;
	public float gacha_rate;
	public string reward_name;
	public int rareness;
	public string item_code;
	public string description;
	public string pr_thumb;
	public string qty_thumb;
	public string client_version;
	
	
	public override string ToString(){
		// The converter utilities are static, so they are set before every serialization.
		Owl.Converter.Converter.SetUtils( Owl.Converter.JsonMiniConverter.instance );
		return Owl.Converter.Converter.ToJson<OS_Reward>( this );
	}

	public string getRewardName() {
		if( reward_type == REWARDS_TYPE.item )
		{
			// The key is built from item_code; for example, code "gun" looks up REWARD_NAME_gun.
			return TextManager.GetText( string.Format("REWARD_NAME_{0}", item_code ) );
		}else
		if( reward_type == REWARDS_TYPE.coins )
		{
			return string.Format( TextManager.GetText( "REWARD_NAME_COIN" ) ,qty );
		}
		else if( reward_type == REWARDS_TYPE.bills )
		{
			return string.Format( TextManager.GetText( "REWARD_NAME_BILLS" ) ,qty );
		}
		else if( reward_type == REWARDS_TYPE.commander_coupon )
		{
			// Any #COINS# token in the coupon name text is replaced with that same coupon name
			// text.
			return TextManager.GetText( "REWARD_NAME_COMMANDER_COUPON" ).Replace( "#COINS#", TextManager.GetText( "REWARD_NAME_COMMANDER_COUPON" ) );
			
		}
		return null;
		
	}
	
	public string getRewardDescription()
	{		
		if( reward_type == REWARDS_TYPE.item )
		{
			string description = TextManager.GetText( string.Format("REWARD_DESCRIPTION_{0}", item_code )  );
			// The item description is followed by a new line and the item format template, filled
			// with the RARENESS label and the rareness text; rareness 3 looks up RARENESS_3.
			return description + "\n" + string.Format(  TextManager.GetText( "REWARD_DESCRIPTION_ITEM_FORMAT" ),
			                                          TextManager.GetText( "RARENESS" ),
			                                          TextManager.GetText( string.Format("RARENESS_{0}", rareness )))
			;
		}else
			if( reward_type == REWARDS_TYPE.coins )
			{
				return string.Format( TextManager.GetText( "REWARD_DESCRIPTION_COIN" ) ,qty );
			}
			else if( reward_type == REWARDS_TYPE.bills )
			{
				return string.Format( TextManager.GetText( "REWARD_DESCRIPTION_BILLS" ) ,qty );
			}
			else if( reward_type == REWARDS_TYPE.commander_coupon )
			{
				return TextManager.GetText( "REWARD_DESCRIPTION_COMMANDER_COUPON" );
			}
			return null;
	}
}
