/*
 * Plays one of five fixed feedback sounds: success, low success, error, alarm or notification.
 */
namespace IMSClient
{
    public interface IPlaySoundService
    {
        void PlaySuccess();

        void PlayLowSuccess();

        void PlayError();

        void PlayAlarm();

        void PlayNotification();
    }
}
