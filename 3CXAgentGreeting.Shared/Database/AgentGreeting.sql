-- Catalog [3CX Agent Greeting]: the agent greeting service, the web site and the call-flow library.

-- One row a setting (MySettings): SettingID is the property's name.
CREATE TABLE [Settings] (
    [SettingID] NVARCHAR(100) NOT NULL PRIMARY KEY,
    [SettingValue] NVARCHAR(MAX) NULL
);

-- An agent's greeting for one queue: the IVR that plays Filename, and the prompt's length in milliseconds.
CREATE TABLE [AgentSettings] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Extension] VARCHAR(50) NOT NULL,
    [Queue] VARCHAR(50) NOT NULL,
    [Filename] NVARCHAR(255) NULL,
    [IVR] VARCHAR(50) NOT NULL,
    [Duration] INT NULL,
    [Active] BIT NOT NULL,
    [FileDuration] VARCHAR(50) NULL
);

-- An agent's recordings; Status is NULL while the call flow has not recorded it yet.
CREATE TABLE [AgentAudio] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Extension] NVARCHAR(50) NOT NULL,
    [FileName] NVARCHAR(255) NOT NULL,
    [Status] NVARCHAR(50) NULL
);

-- The recording an extension asked for, which its next call to the call flow records.
CREATE TABLE [ActiveCalls] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Extension] NVARCHAR(50) NOT NULL,
    [FileName] NVARCHAR(255) NULL,
    [CallID] NVARCHAR(50) NULL
);
