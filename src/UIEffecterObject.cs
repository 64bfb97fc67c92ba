using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A map object that acts on the player on contact (hazard, oasis, card sanctum, root or block),
/// after an ad when isAds is set.
/// </summary>
public class UIEffecterObject : UIMapObject
{
	public ObjectType objType;

	public Animator anim;
	
	public int effectValue;

	public string adsId;
  public bool isAds;

	private bool isEffected;

	private void OnTriggerEnter2D(Collider2D collision)
	{
	  if (StageManager.instance.isPlaying
    && collision.gameObject.CompareTag("Player"))
    {
			// Ad objects pause the player and stage; the ad then calls AffectPlayer or ResumeAds.
			if (isAds)
			{
        // pause stage and run after ads
        UIPlayer.instance.Stop();
        StageManager.instance.PauseStage();
        AdsManager.instance.ShowEffecterAds(adsId,
          AffectPlayer, ResumeAds);
      }
      else
      {
        // affect on enter
        AffectPlayer();
      }
    }
	}

  private void ResumeAds()
  {
    StageManager.instance.ResumeStage();
    UIPlayer.instance.Run();
  }

	private void OnTriggerStay2D(Collider2D collision)
	{
		// Keeps applying while inside until the effect takes hold, for example after invincibility
		// ends; ad objects are skipped.
		if (StageManager.instance.isPlaying
			&& !isEffected // not for stop when effected
			&& collision.gameObject.CompareTag("Player")
      && !isAds) // if ads, do not affect
      AffectPlayer();
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		// Exit passes false, which only matters for Root and Block, releasing slow, root or block.
		if (StageManager.instance.isPlaying
			&& collision.gameObject.CompareTag("Player"))
			AffectPlayer(false);
	}

  // default insert true very common
	public void AffectPlayer()
	{
    AffectPlayer(true);
  }

	public void AffectPlayer(bool affect)
	{
    // exclude twice effect
    if (affect && isEffected)
      return;
		
		UIPlayer player = UIPlayer.instance;
		switch (objType)
		{
			case ObjectType.Damage:
        if (affect)
        { // effect till invincibility
          if (!player.isInvincibility)
          {
            StatisticsManager.instance.AddStatistics("Collision", this.name, 1);
            
      			Image img = GetComponentInChildren<Image>();
      			if (img != null)
      			{
      				Color c = img.color;
      				// The hazard image is faded to half alpha to show it has been used.
      				c.a = 0.5f;
      				img.color = c;
      			}
      			
      			// pushback and flick screen
            UIFocusCamera.instance.Shake(0.5f);
      			EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.BaseHit, player, effectValue, 0.0f));
      			player.OnBreak(); // skip battle

            player.SetRealDamage(UnitMotion.Idle, effectValue);

	      		// play animation
			  		if (anim != null)
			  			anim.SetBool("Active", true);

            // change to unusable
				    isEffected = true;
          }
				}
				break;
			case ObjectType.Heal:
        if (affect)
        { // effect anytime
					StatisticsManager.instance.AddStatistics("UseOasis", string.Empty, 1);

					// A value of 0 means full heal, shown as the missing amount; any other value
					// is a partial heal.
					if (effectValue == 0)
					{ // all up
						EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Heal, player, player.maxHealthPoint - player.currHealthPoint, 0.0f));
						player.SetHeal(100);
					}
					else
					{ // part up
						EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Heal, player, Commons.ComputeValue(player.maxHealthPoint, effectValue), 0.0f));
						player.SetHeal(effectValue);
					}

          // change to unusable
				  isEffected = true;

          // resume after ads
          if (isAds) ResumeAds();
        }
				break;
			case ObjectType.Card:
        if (affect)
        {
          // resume after ads
          if (isAds) ResumeAds();

					StatisticsManager.instance.AddStatistics("UseCardSanctum", string.Empty, 1);

					// Stops the runner while a rare card opens in Get mode; it is stored as
					// appendedCard for later selection.
					player.Stop();

					// insert visual effect
					EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.GetEvent, player, 0, 0.0f));
					
					// set append card
					UICard newCard = StageManager.instance.CreateRandomCard(CardRank.Rare);
					newCard.mode = OpenMode.Get;
					newCard.Open(OpenMode.Get); // set as open mode
					newCard.transform.SetParent(StageManager.instance.appendRoot, false);
					StageManager.instance.appendedCard = newCard;

          // change to unusable
				  isEffected = true;
				}
				break;
			case ObjectType.Root:
        if (affect)
        { // effect anytime
          if (!player.isInvincibility)
          {
            StatisticsManager.instance.AddStatistics("Collision", this.name, 1);

            // pushback
            EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.BaseHit, player, effectValue, 0.0f));
            player.SetRealDamage(UnitMotion.Idle, effectValue);

            // slow
			      player.isSlowed = affect;
            player.isRooted = affect;

            // change to unusable
				    isEffected = true;
          }
        }
        else
        { // turn off root or slow when false
	  			player.isSlowed = affect;
          player.isRooted = affect;
        }
				break;
			case ObjectType.Block:
        // just block
				player.isBlocked = affect;

        // change to unusable
        isEffected = true;
				break;
		}
	}

	public override void OnShow()
	{
		base.OnShow();
		if (anim != null)
			anim.enabled = true;
	}
}
