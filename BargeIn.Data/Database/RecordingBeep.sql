-- Catalog [3CX Recording Beep]: the recording beep service and its settings tool.

-- One row a setting (MySettings): SettingID is the property's name.
CREATE TABLE [Settings] (
    [SettingID] NVARCHAR(100) NOT NULL PRIMARY KEY,
    [SettingValue] NVARCHAR(MAX) NULL
);

-- One row an extension group, with its beep settings as the settings tool writes them:
-- "True"/"False" text and numbers as text (Frequency and Initial Delay in seconds).
CREATE TABLE [BargeIn] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Group Name] NVARCHAR(255) NOT NULL,
    [OnlyQueueCalls] NVARCHAR(10) NULL,
    [AllCalls] NVARCHAR(10) NULL,
    [QueueCalls] NVARCHAR(10) NULL,
    [Outbound] NVARCHAR(10) NULL,
    [Inbound] NVARCHAR(10) NULL,
    [Play Once] NVARCHAR(10) NULL,
    [Queue] NVARCHAR(50) NULL,
    [Frequency] NVARCHAR(10) NULL,
    [Initial Delay] NVARCHAR(10) NULL,
    [BargeInExtension] NVARCHAR(50) NULL
);
