/*
 * Plays short feedback sounds: bundled raw resources through a new MediaPlayer per call, and the
 * device's default alarm or notification ringtone, falling back to the error sound when none is
 * available. The ringtone methods use the context stored by the static Init, while the resource
 * sounds use the application context.
 */
using Android.Content;
using Android.Media;
using IMSClient.Droid;
using IMSClient.Utilities.DependencyServices;
using System;

namespace IMSClient.Droid
{
    public class PlaySoundService : IPlaySoundService
    {
        static Android.Content.Context Ctx;

        public static void Init(Context ctx)
        {
            Ctx = ctx;
        }

        public void PlaySuccess()
        {
            try
            {
                // A new player per call lets sounds overlap, and each player is released when its
                // playback completes. MediaPlayer.Create returns null when the resource cannot be
                // prepared, and the resulting exception is tracked.
                var soundPlayer = Android.Media.MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.success1);
                soundPlayer.Completion += (s, e) => soundPlayer.Release();
                soundPlayer.Start();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void PlayLowSuccess()
        {
            try
            {
                var soundPlayer = Android.Media.MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.notify6);
                soundPlayer.Completion += (s, e) => soundPlayer.Release();
                soundPlayer.Start();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void PlayError()
        {
            try
            {
                var soundPlayer = Android.Media.MediaPlayer.Create(Android.App.Application.Context, Resource.Raw.error1);
                soundPlayer.Completion += (s, e) => soundPlayer.Release();
                soundPlayer.Start();
            }
            catch (Exception ex)
            {
                App.TrackError(ex);
            }
        }

        public void PlayAlarm()
        {
            // These calls are outside any try, so a failure here reaches the caller instead of
            // being tracked.
            Android.Net.Uri notification = RingtoneManager.GetDefaultUri(RingtoneType.Alarm);
            Ringtone r = RingtoneManager.GetRingtone(Ctx, notification);

            // A null ringtone falls back to the error sound.
            if (r != null) { r.Play(); return; }

            PlayError();
        }

        public void PlayNotification()
        {
            Android.Net.Uri notification = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            Ringtone r = RingtoneManager.GetRingtone(Ctx, notification);

            if (r != null) { r.Play(); return; }

            PlayError();
        }
    }
}
