/*
 * Drives a horizontally swiped row of ScrollableItem cards from the first touch in FTouchManager
 * each frame. Item 0's x is the list position, so index n is centred when item 0 sits at
 * -spacing*n. Drags hard-scroll every item. On release, a tap on the current card is forwarded to
 * it; otherwise the accumulated drag speed moves the selection by one or two cards. With no touch,
 * the row springs toward the selected card, whose index is mirrored into the game's
 * m_menuPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableList : BasicLogic
{
	private int m_itemCount;
	private int m_currentItem;
	private ScrollableItem[] m_items;
	private List<int> m_fingerIds;
	
	private FEntityEngine p_ee;
	
	private bool m_startedInsideCard = false;
	private bool m_startedVerticallyMiddle = false;
	/// <summary>
	/// Stays true until the row has moved more than m_maxTapMove units from where the touch began.
	/// </summary>
	private bool m_tap = true;
	private bool m_isInsideCard = false;
	
	private float m_maxTapMove = 6f;
	private float m_touchStartPosition;
	
	/// <summary>
	/// Thresholds on m_cumulatedSpeed at release: above 12 moves one card, and above 130 moves two,
	/// in either direction.
	/// </summary>
	private float m_speedMoveMin = 12f;
	private float m_speedTwinMoveMin = 130f;
	/// <summary>
	/// Sum of frame deltas, halved every update, so it reflects the finger's speed just before
	/// release. While no touch is present it carries the spring velocity.
	/// </summary>
	private float m_cumulatedSpeed;
	
	private int m_stationaryCount;
	
	public MenuScene p_menuScene;
	
	public float spacing = 500;
	public float tweenTime = 0.15f;
	public TweenStyle tweenStyle = TweenStyle.out_quad;
	
	
	/// <summary>
	/// Every slot must be filled with addItem, because shutdown calls destroy on each slot without
	/// a null check.
	/// </summary>
	public ScrollableList(MenuScene scene, int itemCount): base(scene)
	{
		p_scene = scene;
		p_menuScene = scene;
		m_itemCount = itemCount;
		m_currentItem = 0;
		m_items = new ScrollableItem[itemCount];
		m_fingerIds = new List<int>(10);
	}
	
	public void addItem(int index, ScrollableItem item)
	{
		m_items[index] = item;
		// Item i is shifted by spacing*i plus the start x. For example, with spacing 500, item 2
		// lands 1000 units right of item 0.
		item.hardScrollBy(spacing * index + MenuUILayout.scrollableItemStartPosition.x);
	}
	
	public void startLogic()
	{
		p_ee = p_menuScene.entityEngine;
		m_entityId = p_ee.addEntity(EntityType.Button);
		p_ee.initEntityLogic(m_entityId, this);
		
		// Restores the saved menu position without a sound; the spring in update then eases the
		// row there.
		m_currentItem = p_menuScene.p_game.m_menuPosition;
		selectItemSilently(m_currentItem);
	}
	
	public void shutdown()
	{
		for(int i = 0; i < m_itemCount; i++)
		{
			m_items[i].destroy();
			m_items[i] = null;
		}
		
		p_ee.removeEntity(m_entityId);
	}
	
	
	public override void update()
	{
		if(FTouchManager.m_touchAmount > 0) {
			int index = 0;
			FTouch touch = FTouchManager.m_touches[index];
			
			if(touch.phase == TouchPhase.Began) {
					m_cumulatedSpeed = 0;
					m_stationaryCount = 0;
					// A zero hard scroll cancels running tweens on every item, so the row freezes
					// under the finger.
					scrollBy(0);
					m_fingerIds.Add(touch.fingerId);
	
					m_touchStartPosition = getRealPosition();
					
					m_tap = true;
					
						// The hit box is the current card shrunk to 95%, centred on the screen
						// centre plus the card's layout offset.
						Vector2 cardDimensions = m_items[m_currentItem].getItemDimensions()*0.95f;
                        if (Screen.width > 1024)
                        {
                            cardDimensions *= PmDeviceInfo.screenScaleFactor;
                        }
                        if (Screen.width < 1024)
                        {
                            cardDimensions *= PmDeviceInfo.screenScaleFactor;
                        }
						Vector2 cardPosition = m_items[m_currentItem].getItemLayoutPosition();
						if(FTouchManager.isTouchInside(index, new Vector2((float)Screen.width*0.5f, (float)Screen.height*0.5f) + cardPosition, cardDimensions)) {
							m_items[m_currentItem].handleTouch(TouchEventType.press, true, touch.fingerId, FTouchManager.m_touches[index]);
							m_startedInsideCard = true;
						}
						else {
						 	m_startedInsideCard = false;
						}
						// The swipe zone is a full-width box, 75% of the screen height, centred at
						// 40% height. Drags that start outside it do not scroll.
						if(FTouchManager.isTouchInside(0, new Vector2((float)Screen.width*0.5f, (float)Screen.height*0.4f), new Vector2((float)Screen.width, (float)Screen.height*0.75f))) {
							m_startedVerticallyMiddle = true;
						}
						else {
						 	m_startedVerticallyMiddle = false;
						}

			}
			else if(touch.phase == TouchPhase.Moved) {
				if(m_startedVerticallyMiddle) {
					m_stationaryCount = 0;
				
					float delta = (touch.deltaPosition.x * PmDeviceInfo.screenPixelInWorldPixels);
                    if (Screen.width > 1024)
                    {
                        delta /= PmDeviceInfo.screenScaleFactor;
                    }
			
					scrollBy(delta);

					if(Mathf.Abs(getRealPosition() - m_touchStartPosition) > m_maxTapMove) {
						m_tap = false;
					}
					m_cumulatedSpeed += delta;
					
					Vector2 cardDimensions = m_items[m_currentItem].getItemDimensions();
                    if (Screen.width > 1024)
                    {
                        cardDimensions *= PmDeviceInfo.screenScaleFactor;
                    }
                    if (Screen.width < 1024)
                    {
                        cardDimensions *= PmDeviceInfo.screenInverseScaleFactor;
                    }
					if(m_startedInsideCard && m_isInsideCard && 
					   !FTouchManager.isTouchInside(index, new Vector2((float)Screen.width*0.5f, (float)Screen.height*0.5f), cardDimensions)) {
						m_isInsideCard = false;
						m_items[m_currentItem].handleTouch(TouchEventType.rollOut, true, touch.fingerId, FTouchManager.m_touches[index]);
					}
					else if(m_startedInsideCard && !m_isInsideCard && 
					   FTouchManager.isTouchInside(index, new Vector2((float)Screen.width*0.5f, (float)Screen.height*0.5f), cardDimensions)) {
						m_isInsideCard = true;
						m_items[m_currentItem].handleTouch(TouchEventType.rollIn, true, touch.fingerId, FTouchManager.m_touches[index]);
					}
				}
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				// A release counts as a tap only if the touch began on the card, inside the swipe
				// zone, and never moved past m_maxTapMove.
				if(m_startedInsideCard && m_startedVerticallyMiddle && m_tap) {
					m_items[m_currentItem].handleTouch(TouchEventType.release, true, touch.fingerId, FTouchManager.m_touches[index]);
				}
				else {
					// A positive speed is a rightward drag, which moves to lower indices. For
					// example, 50 selects the previous card and 200 goes back two; selectItem
					// clamps the result.
					if(m_cumulatedSpeed > m_speedMoveMin) {
						if(m_cumulatedSpeed > m_speedTwinMoveMin)
						{
							selectItem(m_currentItem - 2);
						}
						else
						{
							selectItem(m_currentItem - 1);
						}
					}
					else if(m_cumulatedSpeed < -m_speedMoveMin) {
						if(m_cumulatedSpeed < -m_speedTwinMoveMin)
						{
							selectItem(m_currentItem + 2);
						}
						else
						{
							selectItem(m_currentItem + 1);
						}
					}
					else {
						centerNearestItem();
					}
				}
				
				m_fingerIds.Remove(touch.fingerId);
				m_tap = true;
				m_startedInsideCard=false;
			}
			else if(touch.phase == TouchPhase.Stationary) {
				m_stationaryCount ++;
				if(m_stationaryCount > 2) {
					m_stationaryCount = 0;
				}
			}
		}
		else {
			//Center card
			m_cumulatedSpeed += (getPositionFromIndex(m_currentItem) - getRealPosition())*0.1f;
			scrollBy(m_cumulatedSpeed);
		}
		// Halving runs every frame, with or without a touch, so drag speed decays and the spring
		// settles.
		m_cumulatedSpeed *= 0.5f;
	}
	
	public Rect getCurrentItemRect() {
		if(m_items[m_currentItem] != null) {
			Vector2 cardDimensions = m_items[m_currentItem].getItemDimensions();
		if(Screen.width > 1024)
            {
                cardDimensions *= PmDeviceInfo.screenScaleFactor;
            }
            if (Screen.width < 1024)
            {
                cardDimensions *= PmDeviceInfo.screenInverseScaleFactor;
            }
			
			return new Rect(-cardDimensions.x*0.5f, cardDimensions.y*0.5f, cardDimensions.x, cardDimensions.y);
		}
		return new Rect(1,1,1,1);
	}
	
	public void scrollBy(float screenXDelta)
	{
        for (int i = 0; i < m_itemCount; i++)
        {
            if (m_items[i] != null)
            {
			    m_items[i].hardScrollBy(screenXDelta);
			}
		}
	}
	
	public void scrollTo(float position)
	{
		
	}
	
	float getPositionFromIndex(int index)
	{
		return -spacing*index;
	}
	
	int getIndexFromPosition(float position)
	{
		// Rounds the negated position to the nearest slot, then clamps it. For example, with
		// spacing 500, x = -740 gives 1.48, which rounds to index 1.
		int i = Mathf.RoundToInt(-position / spacing);
		i = Mathf.Clamp(i, 0, m_itemCount-1);
		return i;
	}
	
	private float getRealPosition()
	{
		// The whole row's position is read from item 0, so that slot must be filled.
		return m_items[0].getItemXPosition();
	}
	
	public void centerNearestItem()
	{
		m_currentItem = getIndexFromPosition(getRealPosition());
		p_menuScene.p_game.m_menuPosition = m_currentItem;
		
		hideShowMenuExtraButtons(m_currentItem);
	}

	private void hideShowMenuExtraButtons(int curItem)
	{
	}
	public void selectItem(int index)
	{
		// For example, a fast rightward swipe at index 0 asks for -2, and the clamp keeps it at 0.
		m_currentItem = Mathf.Clamp(index, 0, m_itemCount-1);
		p_menuScene.p_game.m_menuPosition = m_currentItem;
		//Play sound!
		AudioManager.playEffect(Resources.Load("sounds/gui3") as AudioClip, 0.2f);
		hideShowMenuExtraButtons(m_currentItem);
	}
	
	public void selectItemSilently(int index)
	{
		m_currentItem = Mathf.Clamp(index, 0, m_itemCount-1);
		p_menuScene.p_game.m_menuPosition = m_currentItem;
		hideShowMenuExtraButtons(m_currentItem);
	}
	
	public int getCurrentItem()
	{
		return m_currentItem;
	}
}
