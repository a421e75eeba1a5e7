/*
 * Polls one player's gamepad buttons and axes through the Input manager and publishes button
 * presses in batches. A first press opens a 0.2 second window. Buttons pressed inside that window
 * gather in GamepadStateSharedData, and they are copied to the visible state when the window runs
 * out or when any shown button is released. The shared data, not the instance, holds the window
 * timer and the pending presses, so two instances built on the same data can be swapped as
 * previous and current while a window carries over. Update(previous) also tracks how long each
 * button has been held, and the indexers read button states and dead-zoned axes.
 */
using UnityEngine;
using System;


public class GamepadState
{
    /// Members
    //Variables para ignorar pulsaciones erroneas del mando
    private const float s_buttonThreshold = 0f;
    /// <summary>
    /// Length, in seconds, of the window that gathers near-simultaneous presses before they are
    /// shown.
    /// </summary>
    private const float s_secondPressButton = 0.2f;
    /// <summary>
    /// Despite its prefix this is an instance flag; it is set when this frame must publish, and
    /// only Update(previous) clears it.
    /// </summary>
    private bool s_updatePad = false;
    /// <summary>
    /// Makes the next Update publish the pending presses even when no button was released and the
    /// window has not expired.
    /// </summary>
    public bool _ForceUpdate = false;


    /// <summary>
    /// Filled once by LazyInit from the enum names and shared by all instances.
    /// </summary>
    private static string[] s_buttonNames;
    private static string[] s_axisNames;

    private bool[] m_buttonState;
    private float[] m_buttonPressedTime;
    private float[] m_axisState;

    GamepadStateSharedData m_sharedData;

    public GamepadState( GamepadStateSharedData sharedData )
    {
        m_sharedData = sharedData;

        LazyInit();

        m_buttonState = new bool[ (int)Controls.Button.SIZE ];
        m_buttonPressedTime = new float[ (int)Controls.Button.SIZE ];
        m_axisState = new float[ (int)Controls.Axis.Count ];
    }

    public static GamepadState GetState( GamepadStateSharedData sharedData )
    {
        GamepadState ret = new GamepadState( sharedData );
        ret.Update();

        return ret;
    }

    public static void Swap( ref GamepadState lhs, ref GamepadState rhs )
    {
        GamepadState tmpState = lhs;
        lhs = rhs;
        rhs = tmpState;
    }

    public void Update()
    {        
        bool newButton = false;

        // Relies on Enum.GetNames returning names ordered by value, so the name at index i matches
        // button i when the values run from zero without gaps.
        for( int i = 0; i < ((int)Controls.Button.SIZE); ++i )
        {
            // L2 and R2 are skipped here and are derived from their trigger axes at the end of
            // Update.
            if( i == (int)Controls.Button.L2 || i == (int)Controls.Button.R2 )
                continue;

            switch (s_buttonNames[i])
            {
                case "Select":
                    newButton = Input.GetButton("joystick button 10" + m_sharedData.PlayerSuffix);
                    break;

                case "Start":
                    newButton = Input.GetKey(KeyCode.Escape);
                    break;
                default:
                    newButton = Input.GetButton(s_buttonNames[i] + m_sharedData.PlayerSuffix);
                    break;
            }

            //Check for button release
            if (newButton == false && m_buttonState[i] == true)
            {
                // Releasing a button that is currently shown as pressed publishes at once and
                // drops that button from the pending set.
                m_sharedData.TempButtonState[i] = newButton;
                s_updatePad = true;
            }

            // Only a new press made while no window is open starts the timer; later presses inside
            // the window just join the pending set.
            if (newButton == true && m_sharedData.TempButtonState[i] == false && !m_sharedData.WaitPress)
            {
                m_sharedData.Timer = s_secondPressButton;
                m_sharedData.WaitPress = true;
            }

            // A tap released before the window closes stays recorded, so it still appears in the
            // published state.
            m_sharedData.TempButtonState[i] |= newButton; 
            continue;
        }

        // Example: A is pressed at 0.00 s and sets Timer to 0.2; B is pressed at 0.10 s and joins
        // the pending set; near 0.20 s the timer reaches zero and both appear pressed in the same
        // frame.
        if (m_sharedData.WaitPress)
        {
            //Subtract time
            m_sharedData.Timer -= Time.deltaTime;

            //If time subtracted
            if( m_sharedData.Timer <= 0 )
                s_updatePad = true;
        }

        //If button is released
        if (s_updatePad || _ForceUpdate)
        {
            _ForceUpdate = false;
            m_sharedData.WaitPress = false;
            // Copies every pending press into the visible state and empties the pending set. A
            // button that is still held re-enters the pending set on the next frame and opens a
            // new window, so it stays shown across windows.
            for( int i = 0; i < m_sharedData.TempButtonState.Length; ++i )
            {
                //Update pad state
                m_buttonState[i] = m_sharedData.TempButtonState[i];

                //Reset temp state
                m_sharedData.TempButtonState[i] = false;
            }
        }

        for( int i = 0; i < ((int)Controls.Axis.Count); ++i )
        {
            // Each input name is the slot name plus PlayerSuffix. Several slots read a differently
            // named input and Vertical is negated, so the Input manager must define those names
            // for each suffix.
            switch (s_axisNames[i])
            {
                case "Horizontal":
                    m_axisState[i] = Input.GetAxis("RightStickY" + m_sharedData.PlayerSuffix);
                    break;
                case "Vertical":
                    m_axisState[i] = -Input.GetAxis("Horizontal" + m_sharedData.PlayerSuffix);
                    break;
                case "RightStickX":
                    m_axisState[i] = Input.GetAxis("3rd axis" + m_sharedData.PlayerSuffix);
                    break;
                case "RightStickY":
                    m_axisState[i] = Input.GetAxis("RightStickX" + m_sharedData.PlayerSuffix);
                    break;
                case "R2":
                    m_axisState[i] = Input.GetAxis("12th axis" + m_sharedData.PlayerSuffix);
                    break;
                case "L2":
                    m_axisState[i] = Input.GetAxis("13th axis" + m_sharedData.PlayerSuffix);
                    break;
                default:
                    m_axisState[i] = Input.GetAxis(s_axisNames[i] + m_sharedData.PlayerSuffix);
                    break;
            }
        }

        // Merge axis!
        this[ Controls.Button.L2 ] = this[ Controls.Axis.L2 ] > 0;
        // L2 and R2 both come from the dead-zoned axis getter, so a trigger counts as pressed only
        // above 0.15.
        this[ Controls.Button.R2 ] = this[ Controls.Axis.R2 ] > 0;
    }

    public void Update( GamepadState previous )
    {
        Update();

        //Force update for previous state if processed is last frame
        if( s_updatePad )
        {
            // The other instance's button array was not refreshed by this publish; forcing it
            // makes that instance's own next Update publish whatever is pending then.
            s_updatePad = false;
            previous._ForceUpdate = true;
        }

        for( int i = 0; i < (int)Controls.Button.SIZE; ++i )
        {
            bool prevState = previous.m_buttonState[ i ];
            bool curState = m_buttonState[ i ];

            // A released button keeps its last hold time, so HoldTime still reports how long the
            // button was held after it goes up.
            if( curState == false )
            {
                m_buttonPressedTime[ i ] = previous.m_buttonPressedTime[ i ];
            }
            else
            {
                // Example at 60 fps: the first pressed frame stores about 0.0167 s and each
                // further pressed frame adds deltaTime, so three frames give about 0.05 s.
                if( prevState == false && curState == true )
                {
                    m_buttonPressedTime[ i ] = Time.deltaTime;
                }
                else if( prevState == true && curState == true )
                {
                    m_buttonPressedTime[ i ] = previous.m_buttonPressedTime[ i ] + Time.deltaTime;
                }
            }
        }
    }

    public bool this[ Controls.Button button ]
    {
        get
        {
            return m_buttonState[ (int)button ];
        }
        set
        {
            m_buttonState[ (int)button ] = value;
        }
    }

    public float this[ Controls.Axis axis ]
    {
        get
        {
            float val = m_axisState[ (int)axis ];

            // Dead zone: 0.1 reads as 0, -0.2 reads as -0.2, and exactly ±0.15 also reads as 0;
            // the setter stores the raw value.
            if( val > 0.15f || val < -0.15f )
            {
                return val;
            }

            return 0.0f;
        }
        set
        {
            m_axisState[ (int)axis ] = value;
        }
    }

    /// <summary>
    /// Returns true when any button's state equals down, so AnyButtonUp is true whenever at least
    /// one button is not pressed, not only when one was just released.
    /// </summary>
    public bool AnyButton( bool down )
    {
        for( int i = 0; i < m_buttonState.Length; ++i )
        {
            if( m_buttonState[ i ] == down )
            {
                return true;
            }
        }

        return false;
    }

    public bool AnyButtonDown()
    {
        return AnyButton( true );
    }

    public bool AnyButtonUp()
    {
        return AnyButton( false );
    }

    /// <summary>
    /// True only when this state shows the button pressed and previous does not; both sides are
    /// published states, so batching delays when this can first be true.
    /// </summary>
    public bool NewPress( Controls.Button button, GamepadState previous )
    {
        return this[ button ] == true && previous[ button ] == false;
    }

    public float HoldTime( Controls.Button button )
    {
        return m_buttonPressedTime[ (int)button ];
    }
    
    static bool s_initialized = false;
    /// <summary>
    /// Runs once per process, and later constructors reuse the cached names.
    /// </summary>
    static void LazyInit()
    {
        if( s_initialized == false )
        {
            s_buttonNames = System.Enum.GetNames( typeof( Controls.Button ) );
            s_axisNames = System.Enum.GetNames( typeof( Controls.Axis ) );

            s_initialized = true;
        }
    }

    /// <summary>
    /// Clears the visible and pending buttons but leaves Timer, WaitPress and the axes untouched,
    /// so an open window still closes on its own schedule.
    /// </summary>
    public void ClearState()
    {
        for( int i = 0; i < m_buttonState.Length; ++i )
        {
            m_buttonState[ i ] = false;
            m_sharedData.TempButtonState[ i ] = false;
        }
    }
}

/// <summary>
/// Holds the pending presses, the window timer and the input suffix shared by every GamepadState
/// built on it.
/// </summary>
public class GamepadStateSharedData
{
    public float Timer;
    public bool WaitPress;
    public bool[] TempButtonState;
    /// <summary>
    /// Appended to every input name that is read, which selects this player's set of Input manager
    /// entries.
    /// </summary>
    public string PlayerSuffix = string.Empty;

    public GamepadStateSharedData( string playerSuffix )
    {
        TempButtonState = new bool[ (int)Controls.Button.SIZE ];
        PlayerSuffix = playerSuffix;
    }
}
