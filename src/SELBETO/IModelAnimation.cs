/*
 * Animation control: play named or current, pause, seek by value or frame.
 */
namespace SELBETO
{
    public interface IModelAnimation
    {
        void Play(string _animName);
        void Play();
        void Pause();
        void Seek(float _value);

        void SeekFrame(float _frame);



    }
}
