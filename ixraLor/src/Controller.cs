/*
 * Polls Unity's Input each frame and turns it into per-slot press states (Down, Hold, Move, Up)
 * plus one shared key state. On iPhone and Android a slot number is matched to a touch's fingerId;
 * on every other platform it is used as a mouse button number. Each slot query first resets that
 * slot's state to None and then sets it from what it finds, so GetTouchState returns whatever the
 * last query for that slot decided. Hold and Move are told apart by adding up how far a press has
 * travelled and comparing the total with MiscConstant.HOLD_DEAD_ZONE. Down and Up events reset
 * that total. Unity reports down and up edges for one frame only, so the queries must run every
 * frame.
 */
using UnityEngine ;

namespace ixraLor
{
    public static class Controller
    {
        /// <summary>
        /// While set, every query returns false, None or Vector2.zero and leaves the stored states
        /// untouched.
        /// </summary>
        public static bool _IsIgnore = false ;

        /// <summary>
        /// One entry per slot, written by the query methods and read back by GetTouchState.
        /// </summary>
        static ControllerState[] _touchStates = new ControllerState[ MiscConstant.TOUCH_INDEX_LIMIT ] ;

        /// <summary>
        /// The previous and current points feed the mouse path of CheckTouchMove; the touch path
        /// measures with deltaPosition and only records the start point.
        /// </summary>
        static Vector2[] _previousTouchPoints = new Vector2[ MiscConstant.TOUCH_INDEX_LIMIT ] ;
        static Vector2[] _currentTouchPoints  = new Vector2[ MiscConstant.TOUCH_INDEX_LIMIT ] ;

        /// <summary>
        /// Travel since the last Down or Up reset; it only grows in between, so once a press passes
        /// the dead zone it stays a move even if it stops.
        /// </summary>
        static float[] _touchMovingDistances = new float[ MiscConstant.TOUCH_INDEX_LIMIT ] ;

        /// <summary>
        /// One value shared by all keys; each key query overwrites it, whichever key it asked
        /// about.
        /// </summary>
        static ControllerState _keyState = ControllerState.None ;

        public static ControllerState KeyState
        {
            get
            {
                return _keyState ;
            }
        }

        /// <summary>
        /// Classifies the slot fully and returns true for Down, Hold, Move and Up; it returns false
        /// with state None when there is no press or the touch was canceled.
        /// </summary>
        public static bool GetTouchControl( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    // GetTouch needs at least one touch to index, so an empty touch list is
                    // rejected here first.
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    switch( touch.phase )
                    {
                        case TouchPhase.Began:
                            _currentTouchPoints[ index ] = touch.position ;
                            _touchStates[ index ]        = ControllerState.Down ;
                        break ;

                        case TouchPhase.Stationary:
                        case TouchPhase.Moved:
                            // Hold and Move return before the distance reset below, so travel
                            // keeps adding up across frames; for example, with a dead zone of 10,
                            // three frames of 4 pixels give 12 and report Move on the third.
                            if( CheckTouchMove( index ) )
                            {
                                _touchStates[ index ] = ControllerState.Move ;
                            }
                            else
                            {
                                _touchStates[ index ] = ControllerState.Hold ;
                            }
                        return true ;

                        case TouchPhase.Ended:
                            _touchStates[ index ] = ControllerState.Up ;
                        break ;

                        default:
                        return false ;
                    }

                    _touchMovingDistances[ index ] = 0 ;
                return true ;

                default:
                    // Slots above the mouse button limit never match on platforms without touch.
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    // The down edge is tested first because GetMouseButton is also true in the
                    // press frame; the first frame reports Down, not Hold.
                    if( Input.GetMouseButtonDown( index ) )
                    {
                        _currentTouchPoints[ index ] = GetTouchPoint( index ) ;
                        _touchStates[ index ]        = ControllerState.Down ;
                    }
                    else if( Input.GetMouseButton( index ) )
                    {
                        if( CheckTouchMove( index ) )
                        {
                            _touchStates[ index ] = ControllerState.Move ;
                        }
                        else
                        {
                            _touchStates[ index ] = ControllerState.Hold ;
                        }
                    return true ;
                    }
                    else if( Input.GetMouseButtonUp( index ) )
                    {
                        _touchStates[ index ] = ControllerState.Up ;
                    }
                    else
                    {
                        return false ;
                    }

                    _touchMovingDistances[ index ] = 0 ;
                return true ;
            }
        }

        /// <summary>
        /// Classifies every slot; the results are discarded and only the stored states remain for
        /// GetTouchState.
        /// </summary>
        public static void GetTouchControl()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchControl( i ) ;
            }
        }

        /// <summary>
        /// Reports only press and release edges; a held or moving press returns false with state
        /// None and adds no travel.
        /// </summary>
        public static bool GetTouchDownUp( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    switch( touch.phase )
                    {
                        case TouchPhase.Began:
                            _currentTouchPoints[ index ] = touch.position ;
                            _touchStates[ index ]        = ControllerState.Down ;
                        break ;

                        case TouchPhase.Ended:
                            _touchStates[ index ] = ControllerState.Up ;
                        break ;

                        default:
                        return false ;
                    }

                    _touchMovingDistances[ index ] = 0 ;
                return true ;

                default:
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    if( Input.GetMouseButtonDown( index ) )
                    {
                        _currentTouchPoints[ index ] = GetTouchPoint( index ) ;
                        _touchStates[ index ]        = ControllerState.Down ;
                    }
                    else if( Input.GetMouseButtonUp( index ) )
                    {
                        _touchStates[ index ] = ControllerState.Up ;
                    }
                    else
                    {
                        return false ;
                    }

                    _touchMovingDistances[ index ] = 0 ;
                return true ;
            }
        }

        public static void GetTouchDownUp()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchDownUp( i ) ;
            }
        }

        /// <summary>
        /// Reports only an ongoing press and never resets travel, so it depends on a Down query
        /// having reset it when the press began.
        /// </summary>
        public static bool GetTouchHoldMove( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    switch( touch.phase )
                    {
                        case TouchPhase.Stationary:
                        case TouchPhase.Moved:
                            if( CheckTouchMove( index ) )
                            {
                                _touchStates[ index ] = ControllerState.Move ;
                            }
                            else
                            {
                                _touchStates[ index ] = ControllerState.Hold ;
                            }
                        return true ;

                        default:
                        return false ;
                    }

                default:
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    if( !Input.GetMouseButton( index ) ) return false ;

                    if( CheckTouchMove( index ) )
                    {
                        _touchStates[ index ] = ControllerState.Move ;
                    }
                    else
                    {
                        _touchStates[ index ] = ControllerState.Hold ;
                    }
                return true ;
            }
        }

        public static void GetTouchHoldMove()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchHoldMove( i ) ;
            }
        }

        /// <summary>
        /// True only in the frame a press starts; it records the start point and clears travel for
        /// the later move checks.
        /// </summary>
        public static bool GetTouchDown( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    if( touch.phase != TouchPhase.Began ) return false ;

                    _currentTouchPoints[ index ] = touch.position ;
                    _touchMovingDistances[ index ] = 0 ;
                    _touchStates[ index ]          = ControllerState.Down ;

                return true ;

                default:
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    if( !Input.GetMouseButtonDown( index ) ) return false ;

                    _currentTouchPoints[ index ] = GetTouchPoint( index ) ;
                    _touchMovingDistances[ index ] = 0 ;
                    _touchStates[ index ]          = ControllerState.Down ;
                return true ;
            }
        }

        public static void GetTouchDown()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchDown( i ) ;
            }
        }

        /// <summary>
        /// On touch only a Stationary phase counts, so a Moved phase returns false even inside the
        /// dead zone; with a mouse any held frame counts.
        /// </summary>
        public static bool GetTouchHold( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    if( touch.phase == TouchPhase.Stationary )
                    {
                        _touchStates[ index ] = ControllerState.Hold ;
                        // The state is set to Hold before the travel check, so it can read Hold
                        // while the method returns false for a press past the dead zone.
                        return !CheckTouchMove( index ) ;
                    }

                    return false ;

                default:
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    if( !Input.GetMouseButton( index ) ) return false ;

                    _touchStates[ index ] = ControllerState.Hold ;
                return !CheckTouchMove( index ) ;
            }
        }

        public static void GetTouchHold()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchHold( i ) ;
            }
        }

        /// <summary>
        /// Mirrors GetTouchHold: on touch only a Moved phase counts, and the state reads Move even
        /// when travel is still inside the dead zone and the result is false.
        /// </summary>
        public static bool GetTouchMove( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    if( touch.phase == TouchPhase.Moved )
                    {
                        _touchStates[ index ] = ControllerState.Move ;
                        return CheckTouchMove( index ) ;
                    }

                    return false ;

                default:
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    if( !Input.GetMouseButton( index ) ) return false ;

                    _touchStates[ index ] = ControllerState.Move ;
                return CheckTouchMove( index ) ;
            }
        }

        public static void GetTouchMove()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchMove( i ) ;
            }
        }

        /// <summary>
        /// True only in the release frame; travel is cleared so the next press starts from zero.
        /// </summary>
        public static bool GetTouchUp( int index )
        {
            if( _IsIgnore )        return false ;
            if( index < 0 )        return false ;
            if( index > 4 )        return false ;

            _touchStates[ index ] = ControllerState.None ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return false ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;

                    if( touch.phase == TouchPhase.Ended )
                    {
                        _touchMovingDistances[ index ] = 0 ;
                        _touchStates[ index ]          = ControllerState.Up ;
                        return true ;
                    }

                    return false ;

                default:
                    if( index > MiscConstant.MOUSE_BUTTON_INDEX_LIMIT ) return false ;

                    if( Input.GetMouseButtonUp( index ) )
                    {
                        _touchMovingDistances[ index ] = 0 ;
                        _touchStates[ index ]          = ControllerState.Up ;
                        return true ;
                    }

                    return false ;
            }
        }

        public static void GetTouchUp()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchUp( i ) ;
            }
        }

        /// <summary>
        /// Gives a screen position in pixels, or Vector2.zero when ignored, out of range or when no
        /// finger has this slot's id.
        /// </summary>
        public static Vector2 GetTouchPoint( int index )
        {
            if( _IsIgnore )        return Vector2.zero ;
            if( index < 0 )        return Vector2.zero ;
            if( index > 4 )        return Vector2.zero ;

            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    if( Input.touchCount < 1 ) return Vector2.zero ;

                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return Vector2.zero ;

                return touch.position ;

                default:
                // Without touch the cursor position is returned for any slot, whether or not that
                // button is pressed.
                return Input.mousePosition ;
            }
        }

        public static void GetTouchPoint()
        {
            if( _IsIgnore ) return ;

            for( int i = 0; i < MiscConstant.TOUCH_INDEX_LIMIT; ++i )
            {
                GetTouchPoint( i ) ;
            }
        }

        /// <summary>
        /// Gives the state left by the last query for this slot; it does not poll Input itself.
        /// </summary>
        public static ControllerState GetTouchState( int index )
        {
            if( _IsIgnore )        return ControllerState.None ;
            if( index < 0 )        return ControllerState.None ;
            if( index > 4 )        return ControllerState.None ;

            return _touchStates[ index ] ;
        }

        /// <summary>
        /// Down is tested before held because GetKey is also true in the press frame; Up is reached
        /// only after the key is released.
        /// </summary>
        public static bool GetKeyControl( KeyCode key )
        {
            if( _IsIgnore ) return false ;

            _keyState = ControllerState.None ;

            if( Input.GetKeyDown( key ) )
            {
                _keyState = ControllerState.Down ;
            }
            else if( Input.GetKey( key ) )
            {
                _keyState = ControllerState.Hold ;
            }
            else if( Input.GetKeyUp( key ) )
            {
                _keyState = ControllerState.Up ;
            }
            else
            {
                return false ;
            }

            return true ;
        }

        /// <summary>
        /// Like the other key queries, this clears the shared state even when it returns false.
        /// </summary>
        public static bool GetKeyDown( KeyCode key )
        {
            if( _IsIgnore ) return false ;

            _keyState = ControllerState.None ;

            if( !Input.GetKeyDown( key ) ) return false ;

            _keyState = ControllerState.Down ;

            return true ;
        }

        public static bool GetKeyHold( KeyCode key )
        {
            if( _IsIgnore ) return false ;

            _keyState = ControllerState.None ;

            if( !Input.GetKey( key ) ) return false ;

            _keyState = ControllerState.Hold ;

            return true ;
        }

        public static bool GetKeyUp( KeyCode key )
        {
            if( _IsIgnore ) return false ;

            _keyState = ControllerState.None ;

            if( !Input.GetKeyUp( key ) ) return false ;

            _keyState = ControllerState.Up ;

            return true ;
        }

        static bool GetTouch( int index, out Touch touch )
        {
            // The touch at the slot's list position, or the last one when fewer are down, is tried
            // first; callers have checked that there is at least one.
            touch = Input.touches[ Mathf.Min( index, Input.touchCount - 1 ) ] ;

            // fingerId keeps a slot on the same finger when others lift; for example, if finger 0
            // lifts while finger 1 stays, slot 1 tries position Min(1, 0) = 0, finds id 1 and
            // matches, while slot 0 scans and returns false.
            if( touch.fingerId != index )
            {
                for( int i = 0; i < Input.touchCount; ++i )
                {
                    if( Input.touches[ i ].fingerId == index )
                    {
                        touch = Input.touches[ i ] ;
                        return true ;
                    }
                }
            }
            else
            {
                return true ;
            }

            return false ;
        }

        /// <summary>
        /// Adds this frame's travel for the slot and reports whether the total is now past
        /// HOLD_DEAD_ZONE.
        /// </summary>
        static bool CheckTouchMove( int index )
        {
            switch( Application.platform )
            {
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    Touch touch = new Touch() ;
                    if( !GetTouch( index, out touch ) ) return false ;
                    // deltaPosition is the touch's movement since the previous frame, so each
                    // frame adds only its own step.
                    _touchMovingDistances[ index ] += touch.deltaPosition.magnitude ;
                break ;

                default:
                    // The cursor is read again and its distance from the last stored point is
                    // added; a second call in the same frame adds nothing.
                    _previousTouchPoints[ index ] = _currentTouchPoints[ index ] ;
                    _currentTouchPoints[ index ]  = GetTouchPoint( index ) ;
                    _touchMovingDistances[ index ] += Vector2.Distance( _previousTouchPoints[ index ], _currentTouchPoints[ index ] ) ;
                break ;
            }

            // The comparison is strict, so travel exactly equal to the dead zone still counts as a
            // hold.
            if( _touchMovingDistances[ index ] > MiscConstant.HOLD_DEAD_ZONE )
            {
                return true ;
            }

            return false ;
        }
    }
}
