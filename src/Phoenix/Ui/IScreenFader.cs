/*
 * Fades the screen in or out, with overloads for color, duration in seconds and maximum alpha, and
 * reports whether it is faded in or out.
 */
using UnityEngine;

namespace Phoenix.Ui
{
  public interface IScreenFader
  {
    void FadeIn();
    void FadeOut();

    void FadeIn(Color color);
    void FadeOut(Color color);

    void FadeIn(float durationInSeconds);
    void FadeOut(float durationInSeconds);

    void FadeIn(Color color, float durationInSeconds);
    void FadeOut(Color color, float durationInSeconds);

    void FadeIn(Color color, float durationInSeconds, float maxAlpha);
    void FadeOut(Color color, float durationInSeconds, float maxAlpha);

    bool IsFadedOut();
    bool IsFadedIn();
  }
}
