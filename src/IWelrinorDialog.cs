/*
 * A dialog that tells its subscribers, once it closes, the text of the button that closed it.
 */
using System;

public interface IWelrinorDialog
{
    void SubscribeClosed(Action<string> closed);
}
