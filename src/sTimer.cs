using System;

// Structure representing a timer based on a target deadline
public struct sTimer
{
    // The target date and time when the timer should expire
    private DateTime m_TargetDate;

    // Get the remaining time in seconds
    public float TimeLeftSeconds
    {
        // Goes below zero once the target has passed; callers that want a count of time left need
        // to clamp it.
        get
        {
            // Calculate the time span between the target date and the present moment
            TimeSpan timeLeft = m_TargetDate - DateTime.Now;
            return (float)timeLeft.TotalSeconds;
        }
    }

    public sTimer(long date)
    {
        // Initialize the timer with the provided binary date value
        try
        {
            // Reads a DateTime stored with ToBinary, which keeps its Kind, so local and UTC values
            // come back as they were.
            m_TargetDate = DateTime.FromBinary(date);
        }
        catch (ArgumentException e)
        {
            // A stored value that cannot be read makes a timer that has already run out, not an
            // exception.
            m_TargetDate = DateTime.Now;
            UnityEngine.Debug.LogError("Unable to parse local save data timestamp. \n" + e);
        }
    }

    // Get the target date
    public DateTime GetTargetDate()
    {
        return m_TargetDate;
    }

    // Decrease the time left in the timer by the specified number of seconds
    public void DecreaseTimeLeft(float seconds)
    {
        m_TargetDate = m_TargetDate.Subtract(TimeSpan.FromSeconds(seconds));
    }

    // Add a specified number of seconds to the timer's target date
    public void AddSeconds(float seconds)
    {
        // Add the specified number of seconds to the timer's target date
        m_TargetDate = m_TargetDate.Add(TimeSpan.FromSeconds(seconds));
    }

    // Set the time left in the timer to the specified number of seconds
    public void SetTimeLeft(float seconds)
    {
        // Set the timer's target date to the current time plus the specified number of seconds
        m_TargetDate = DateTime.Now.AddSeconds(seconds);
    }

    // Set the target timestamp
    public void SetTargetDate(long date)
    {
        // Unlike the constructor, an invalid value here throws ArgumentOutOfRangeException back to
        // the caller.
        m_TargetDate = DateTime.FromBinary(date);
    }

    // Check if the timer is currently active
    public Boolean IsActive()
    {
        // The timer is active if the target date is in the future
        return m_TargetDate > DateTime.Now;
    }
}
