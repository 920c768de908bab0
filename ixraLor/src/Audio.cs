/*
 * Plays looping background music on one AudioSource and one-shot effects on a second, both on a
 * single hidden GameObject that survives scene loads and is driven only through static methods.
 * Initialise creates that object on first use, and Create fills two id-keyed tables of clips and
 * volumes from the text loaded as "audio". ChangeMusic and the Turn methods start coroutines by
 * name on that one component. Those coroutines fade volume linearly at
 * MiscVariable._VolumeTuneSpeed per second and, when pitch turning is on, move pitch along with
 * it. The music and effect on/off choices are saved through CryptoPlayerPrefs and read back
 * whenever Initialise builds the component.
 */
using System.Collections ;
using System.Collections.Generic ;
using UnityEngine ;

namespace ixraLor
{
    public class Audio : MonoBehaviour
    {
        /// <summary>
        /// The host object and its component; a non-null _audio is what marks the system as
        /// initialised, so every static entry point can call Initialise cheaply.
        /// </summary>
        static GameObject _audioObject = null ;
        static Audio _audio = null ;

        /// <summary>
        /// Null until the first TweenChangeMusic reaches its clip swap; it gives the fade targets
        /// and lets ChangeMusic ignore a request for the track already playing.
        /// </summary>
        static AudioInfo _playingMusicInfo = null ;

        /// <summary>
        /// Filled once by Create, keyed by the numeric id in the audio text; a repeated id makes
        /// Add throw, which ends parsing.
        /// </summary>
        static Dictionary<int, AudioInfo> _musicInfos = new Dictionary<int, AudioInfo>() ;
        static Dictionary<int, AudioInfo> _effectInfos = new Dictionary<int, AudioInfo>() ;

        static AudioSource _music = null ;
        static AudioSource _effect = null ;

        /// <summary>
        /// Both default to on when nothing is saved, since Initialise reads them with a default of
        /// 1.
        /// </summary>
        static bool _isTurnUpMusic = false ;
        static bool _isTurnUpEffect = false ;

        /// <summary>
        /// A per-fade choice set by the public calls; every tween restores it to
        /// MiscVariable._IsUseTurnPitch when it finishes.
        /// </summary>
        static bool _isUseTurnPitch = false ;

        public static bool IsTurnUpMusic
        {
            get
            {
                return _isTurnUpMusic ;
            }
        }

        public static bool IsTurnUpEffect
        {
            get
            {
                return _isTurnUpEffect ;
            }
        }

        /// <summary>
        /// Returns at once after the first successful run, so settings are read and Create runs
        /// only while no component exists yet.
        /// </summary>
        public static void Initialise()
        {
            if( _audio ) return ;

            if( _audioObject )
            {
                // An existing component is reused as is; Create runs only on a freshly added one,
                // so the tables are never filled twice.
                _audio = _audioObject.GetComponent<Audio>() ;
                if( !_audio )
                {
                    _audio = _audioObject.AddComponent<Audio>() ;
                    _audio.Create() ;
                }
            }
            else
            {
                _audioObject = new GameObject( "audio" ) ;
                _audio       = _audioObject.AddComponent<Audio>() ;
                _audio.Create() ;

                DontDestroyOnLoad( _audioObject ) ;
            }

            // Any nonzero stored value counts as on.
            _isTurnUpMusic  = CryptoPlayerPrefs.GetInt( "system_turn_up_music", 1 ) != 0 ;
            _isTurnUpEffect = CryptoPlayerPrefs.GetInt( "system_turn_up_effect", 1 ) != 0 ;
        }

        public static void ChangeMusic( int key, bool isUseTurnPitch )
        {
            Initialise() ;

            // An id of -1 means no track, an unknown id is ignored, and the playing track is not
            // restarted.
            if( key == -1 ) return ;
            if( !_musicInfos.ContainsKey( key ) ) return ;
            if( _playingMusicInfo == _musicInfos[ key ] ) return ;

            _isUseTurnPitch = isUseTurnPitch ;

            // Both music tweens are stopped first so that only one coroutine writes _music.volume;
            // a fade-out that was cut short resumes from whatever volume it reached.
            _audio.StopCoroutine( "TweenTurnMusic" ) ;
            _audio.StopCoroutine( "TweenChangeMusic" ) ;
            _audio.StartCoroutine( "TweenChangeMusic", key ) ;
        }

        public static void ChangeMusic( int key )
        {
            ChangeMusic( key, MiscVariable._IsUseTurnPitch ) ;
        }

        public static void PauseMusic( bool isPause )
        {
            // Muting silences the source without stopping it, so the track keeps advancing and its
            // volume is kept.
            _music.mute = isPause ;
        }

        public static void TurnMusic( bool isTurnUp, bool isUseTurnPitch )
        {
            Initialise() ;

            // The flag is set before the fade so a ChangeMusic made during it already sees the new
            // setting.
            _isTurnUpMusic  = isTurnUp ;
            _isUseTurnPitch = isUseTurnPitch ;

            _audio.StopCoroutine( "TweenTurnMusic" ) ;
            _audio.StartCoroutine( "TweenTurnMusic", isTurnUp ) ;

            CryptoPlayerPrefs.SetInt( "system_turn_up_music", isTurnUp? 1: 0 ) ;
        }

        public static void TurnMusic( bool isTurnUp )
        {
            TurnMusic( isTurnUp, MiscVariable._IsUseTurnPitch ) ;
        }

        public static void PlayEffect( int key )
        {
            if( key == -1 ) return ;

            // Initialise comes before the switch, so the saved choice is read before the first
            // effect plays.
            Initialise() ;

            // Read after Initialise so a saved "off" is respected on the very first call; effects
            // are dropped, not queued.
            if( !_isTurnUpEffect ) return ;

            if( _effectInfos.ContainsKey( key ) )
            {
                // The scale is the clip's configured volume times the master, for example 0.5 x
                // 0.8 = 0.4; PlayOneShot scales by the source's own volume too, which
                // TweenTurnEffect fades.
                _effect.PlayOneShot( _effectInfos[ key ]._Clip, _effectInfos[ key ]._Volume * MiscVariable._EffectMasterVolume ) ;
            }
        }

        public static void PlayEffect( int key, float volume )
        {
            if( key == -1 ) return ;

            Initialise() ;

            if( !_isTurnUpEffect ) return ;

            if( _effectInfos.ContainsKey( key ) )
            {
                // The caller's volume replaces the configured one instead of multiplying with it.
                _effect.PlayOneShot( _effectInfos[ key ]._Clip, volume * MiscVariable._EffectMasterVolume ) ;
            }
        }

        public static void StopEffect()
        {
            Initialise() ;

            // Stops every one-shot still sounding on the effect source.
            _effect.Stop() ;
        }

        public static void TurnEffect( bool isTurnUp, bool isUseTurnPitch )
        {
            Initialise() ;

            // Set at once, so PlayEffect stops starting new sounds while a fade-out is still
            // running.
            _isTurnUpEffect = isTurnUp ;
            _isUseTurnPitch = isUseTurnPitch ;

            _audio.StopCoroutine( "TweenTurnEffect" ) ;
            _audio.StartCoroutine( "TweenTurnEffect", isTurnUp ) ;

            CryptoPlayerPrefs.SetInt( "system_turn_up_effect", isTurnUp? 1: 0 ) ;
        }

        public static void TurnEffect( bool isTurnUp )
        {
            TurnEffect( isTurnUp, MiscVariable._IsUseTurnPitch ) ;
        }

        public static void SetMusicVolume( float volume )
        {
            MiscVariable._MusicMasterVolume = volume ;

            // The volume is set anew from the playing track's configured volume; with music off
            // or no track yet it stays silent. The next fade recomputes its target as well.
            if( _playingMusicInfo != null && _isTurnUpMusic ) _music.volume = _playingMusicInfo._Volume * MiscVariable._MusicMasterVolume ;
        }
        
        public static float GetMusicPitch()
        {
            // Any running tween overwrites pitch every frame when pitch turning is on, and sets it
            // again when it ends.
            return _music.pitch ;
        }

        public static void SetMusicPitch( float pitch )
        {
            _music.pitch = pitch ;
        }

        void Create()
        {
            // Music starts silent and looping, so the first track fades in from zero and repeats
            // until changed.
            _music = gameObject.AddComponent<AudioSource>() ;
            _music.volume = 0 ;
            _music.loop   = true ;

            _effect        = gameObject.AddComponent<AudioSource>() ;
            // The effect source starts at the master effect volume, the same level TweenTurnEffect
            // fades up to.
            _effect.volume = MiscVariable._EffectMasterVolume ;

            string text = Loader.LoadText( "audio" ) ;
            // With no text both tables stay empty, so ChangeMusic and PlayEffect do nothing for
            // any id.
            if( text == null ) return ;

            string[] tokens = Text.GetTokens( text ) ;

            // Entries are four tokens each: a kind ("m" or "e"), an integer id, a clip name for
            // Loader.LoadAudio and a volume; for example "m 3 x 0.8" stores clip x as music id 3
            // at volume 0.8.
            try
            {
                for( int i = 0; i < tokens.Length; )
                {
                    switch( tokens[ i ] )
                    {
                        case "m":
                            AudioInfo musicInfo = new AudioInfo() ;
                            musicInfo._Clip   = Loader.LoadAudio( tokens[ i + 2 ] ) ;
                            musicInfo._Volume = System.Convert.ToSingle( tokens[ i + 3 ] ) ;

                            _musicInfos.Add( System.Convert.ToInt32( tokens[ i + 1 ] ), musicInfo ) ;

                            i += 4 ;
                        break ;

                        case "e":
                            AudioInfo effectInfo = new AudioInfo() ;
                            effectInfo._Clip   = Loader.LoadAudio( tokens[ i + 2 ] ) ;
                            effectInfo._Volume = System.Convert.ToSingle( tokens[ i + 3 ] ) ;

                            _effectInfos.Add( System.Convert.ToInt32( tokens[ i + 1 ] ), effectInfo ) ;

                            i += 4 ;
                        break ;

                        default:
                            // Any other token is skipped one at a time until an entry start is
                            // found.
                            ++i ;
                        break ;
                    }
                }
            }
            catch( System.FormatException exception )
            {
                // A number that fails to parse or a repeated id stops parsing at that entry;
                // entries read before it stay loaded.
                Debug.LogError( exception.Message ) ;
            }
            catch( System.ArgumentException argumentException )
            {
                Debug.LogError( argumentException.Message ) ;
            }

            text   = null ;
            tokens = null ;
        }

        /// <summary>
        /// A linear ramp: with a tune speed of 1 and a target of 0.8, turning up takes about 0.8
        /// seconds of frames.
        /// </summary>
        IEnumerator TweenTurnMusic( bool isTurnUp )
        {
            // Before any track has started there is nothing to fade, so the target is silence.
            float maximumVolume = _playingMusicInfo == null ? 0 : _playingMusicInfo._Volume * MiscVariable._MusicMasterVolume ;
            if( isTurnUp )
            {
                while( true )
                {
                    _music.volume += Time.deltaTime * MiscVariable._VolumeTuneSpeed ;

                    // Pitch is the fraction of the target reached, so the music speeds up from a
                    // stop as it fades in.
                    if( _isUseTurnPitch ) _music.pitch = _music.volume / maximumVolume ;

                    if( _music.volume >= maximumVolume )
                    {
                        _music.volume = maximumVolume ;
                        // Pitch is set to exactly 1 at the end, because the last frame's ratio may
                        // stop short of it.
                        _music.pitch  = 1 ;
                        break ;
                    }

                    yield return null ;
                }
            }
            else
            {
                while( true )
                {
                    _music.volume -= Time.deltaTime * MiscVariable._VolumeTuneSpeed ;

                    if( _isUseTurnPitch ) _music.pitch = _music.volume / maximumVolume ;

                    if( _music.volume <= 0 )
                    {
                        _music.volume = 0 ;
                        // Turned-off music is left at pitch 0; a later turn-up or track change
                        // sets it back to 1.
                        _music.pitch  = 0 ;
                        break ;
                    }

                    yield return null ;
                }
            }

            _isUseTurnPitch = MiscVariable._IsUseTurnPitch ;
        }

        /// <summary>
        /// Same ramp as TweenTurnMusic, but the target is the master effect volume itself.
        /// </summary>
        IEnumerator TweenTurnEffect( bool isTurnUp )
        {
            if( isTurnUp )
            {
                // Sounds that were still ringing are cut before the source fades back in.
                _effect.Stop() ;

                while( true )
                {
                    _effect.volume += Time.deltaTime * MiscVariable._VolumeTuneSpeed ;

                    if( _isUseTurnPitch ) _effect.pitch = _effect.volume / MiscVariable._EffectMasterVolume ;

                    if( _effect.volume >= MiscVariable._EffectMasterVolume )
                    {
                        _effect.volume = MiscVariable._EffectMasterVolume ;
                        _effect.pitch  = 1 ;
                        break ;
                    }

                    yield return null ;
                }
            }
            else
            {
                while( true )
                {
                    _effect.volume -= Time.deltaTime * MiscVariable._VolumeTuneSpeed ;

                    if( _isUseTurnPitch ) _effect.pitch = _effect.volume / MiscVariable._EffectMasterVolume ;

                    if( _effect.volume <= 0 )
                    {
                        _effect.volume = 0 ;
                        _effect.pitch  = 0 ;
                        break ;
                    }

                    yield return null ;
                }

                // Stopped only after the fade, so effects that were sounding fade out instead of
                // cutting off.
                _effect.Stop() ;
            }

            _isUseTurnPitch = MiscVariable._IsUseTurnPitch ;
        }

        /// <summary>
        /// Runs in three steps: fade out the old track, swap the clip, then fade in the new one.
        /// </summary>
        IEnumerator TweenChangeMusic( int key )
        {
            float maximumVolume = 0 ;
            // With nothing playing yet the fade-out is skipped; if music is off, volume is already
            // zero and the loop ends in its first pass without waiting a frame.
            if( _playingMusicInfo != null )
            {
                maximumVolume = _playingMusicInfo._Volume * MiscVariable._MusicMasterVolume ;

                while( true )
                {
                    _music.volume -= Time.deltaTime * MiscVariable._VolumeTuneSpeed ;

                    if( _isUseTurnPitch ) _music.pitch = _music.volume / maximumVolume ;

                    if( _music.volume <= 0 )
                    {
                        _music.volume = 0 ;
                        break ;
                    }
                    yield return null ;
                }
            }

            // The swap comes only after the fade-out, so until then ChangeMusic still compares
            // against the old track.
            _playingMusicInfo = _musicInfos[ key ] ;

            _music.Stop() ;
            _music.clip = _playingMusicInfo._Clip ;
            // Play starts the new clip from its beginning.
            _music.Play() ;

            maximumVolume = _playingMusicInfo._Volume * MiscVariable._MusicMasterVolume ;

            // With music off the new track plays silently at volume 0; a later TurnMusic(true)
            // fades it in to this track's volume.
            if( _isTurnUpMusic )
            {
                while( true )
                {
                    _music.volume += Time.deltaTime * MiscVariable._VolumeTuneSpeed ;

                    if( _isUseTurnPitch ) _music.pitch = _music.volume / maximumVolume ;

                    if( _music.volume >= maximumVolume )
                    {
                        _music.volume = maximumVolume ;
                        break ;
                    }
                    yield return null ;
                }
            }

            // Pitch is reset even when music is off, because the fade-out may have left it below
            // 1.
            _music.pitch    = 1 ;
            _isUseTurnPitch = MiscVariable._IsUseTurnPitch ;
        }
    }
}
