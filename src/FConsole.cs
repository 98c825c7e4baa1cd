/*
 * On-screen message console that queues messages in a fixed 30-slot ring buffer and shows them one
 * at a time. All of them share a single reused string drawn by its own 2D font engine. update
 * shows the oldest message in green, lowers its alpha as its time runs out, and moves on to the
 * next when the time reaches zero. update must run every frame, and destroy releases the font
 * engine.
 */
using UnityEngine;

public class FConsole
{
  private const float FADE_TIME = 0.3f;
  private const int MESSAGE_BUFFER_SIZE = 30;
  private const float MESSAGE_DEFAULT_TIME = 1.5f;


  private int startIndex;
  private int messageCount;
  private FFontEngine m_fontEngine;

  private FMessage[] messageBuffer = new FMessage[MESSAGE_BUFFER_SIZE];


  private FAlign m_xAlign;
  private FAlign m_yAlign;
  private float m_fontSize;
  private Vector2 m_position;


  int messageAnchor;



  public FConsole( string fontFolder, Vector2 pos, FAlign xAlign, FAlign yAlign, Camera cam, int layer, float fontScale )
  {
    m_fontEngine = new FFontEngine( fontFolder, 300, cam, layer, false );
    m_fontEngine.m_spriteEngine.set2dMode( true );

    m_xAlign = xAlign;
    m_yAlign = yAlign;

    m_position = pos;
    m_fontSize = fontScale;

    messageCount = 0;
    startIndex = 0;

    // The anchor string is created empty once here; update rewrites this same id for every
    // message.
    messageAnchor = m_fontEngine.createString( string.Empty, m_position, 1f, m_xAlign, m_yAlign );
  }



  public void insertMessage( string message )
  {
    // Once 30 messages are waiting, further messages are dropped.
    if ( messageCount < MESSAGE_BUFFER_SIZE )
    {
      // The new slot comes right after the last queued message, counted from startIndex, and is
      // kept within the buffer range.
      int insertPosition = startIndex + messageCount;
      insertPosition = (int)ToolBox.getRolledValue( insertPosition, 0, MESSAGE_BUFFER_SIZE );

      messageBuffer[insertPosition].message = message;
      messageBuffer[insertPosition].messageTime = MESSAGE_DEFAULT_TIME;
      messageBuffer[insertPosition].displayed = false;

      ++messageCount;
    }
  }




  public void update()
  {
    FSpriteEngine spriteEngine = m_fontEngine.m_spriteEngine;

    if ( messageCount > 0 )
    {
      FMessage message = messageBuffer[startIndex];

      if ( !message.displayed )
      {
        m_fontEngine.createString( messageAnchor, message.message, m_fontSize, m_xAlign, m_yAlign );
        spriteEngine.setSpriteColor( messageAnchor, new Color( 0.2f, 1f, 0.2f, 1f ) );

        messageBuffer[startIndex].displayed = true;
      }
      else
      {
        float alpha = ToolBox.getPositionBetween( messageBuffer[startIndex].messageTime, 0f, FADE_TIME );

        // The color is rewritten only when alpha has dropped below 1.
        if ( alpha < 1.0f )
        {
          spriteEngine.setSpriteColor( messageAnchor, new Color( 0.2f, 1f, 0.2f, alpha ) );
        }


        // Time drains faster as the queue grows. With 5 queued it runs 1.2^5, about 2.49 times
        // faster, so a 1.5 second message lasts about 0.6 seconds.
        float messageTime = Time.deltaTime * Mathf.Pow( 1.2f, messageCount );
        messageBuffer[startIndex].messageTime -= messageTime;
      }

      if ( messageBuffer[startIndex].messageTime <= 0 )
      {
        ++startIndex;
        --messageCount;

        // Wraps the read position, so after slot 29 reading resumes at slot 0.
        if ( startIndex > MESSAGE_BUFFER_SIZE - 1 )
        {
          startIndex = 0;
        }

        if ( messageCount == 0 )
        {
          // The shared string is hidden once the queue is empty.
          spriteEngine.setSpriteVisibility( messageAnchor, false );
        }
      }
    }

    m_fontEngine.update();
  }



  public void destroy()
  {
    m_fontEngine.destroy();
  }
}
