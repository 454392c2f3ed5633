-- Viewer database: the tables that ValdaRix.Viewer.Database reads and writes.

CREATE TABLE patient (
    PatientUID INT NOT NULL,
    PatientID VARCHAR(64),
    PatientsName VARCHAR(64),
    PatientsSex VARCHAR(16),
    PatientsBirthDate VARCHAR(8),
    PRIMARY KEY (PatientUID)
);

CREATE TABLE study (
    StudyInstanceUID VARCHAR(64) NOT NULL,
    PatientUID INT NOT NULL,
    AccessionNumber VARCHAR(16),
    ModalitiesInStudy VARCHAR(64),
    StudyID VARCHAR(16),
    InstitutionName VARCHAR(64),
    ReferringPhysiciansName VARCHAR(64),
    StudyDescription VARCHAR(64),
    StudyDate VARCHAR(8),
    StudyTime VARCHAR(16),
    PRIMARY KEY (StudyInstanceUID)
);

CREATE TABLE series (
    SeriesInstanceUID VARCHAR(64) NOT NULL,
    ReferencedStudyComponent VARCHAR(64),
    SeriesNumber VARCHAR(12),
    SeriesDescription VARCHAR(64),
    SeriesDate VARCHAR(8),
    SeriesTime VARCHAR(16),
    Modality VARCHAR(16),
    PRIMARY KEY (SeriesInstanceUID)
);

CREATE TABLE image (
    SOPInstanceUID VARCHAR(64) NOT NULL,
    StudyInstanceUID VARCHAR(64),
    SeriesInstanceUID VARCHAR(64),
    SOPClassUID VARCHAR(64),
    InstanceNumber VARCHAR(12),
    ImagePositionPatient VARCHAR(64),
    ImageOrientationPatient VARCHAR(128),
    PRIMARY KEY (SOPInstanceUID)
);

CREATE TABLE mapviewersopclassomit (
    ViewerMnemonic VARCHAR(16) NOT NULL,
    SOPClassUID VARCHAR(64) NOT NULL,
    PRIMARY KEY (ViewerMnemonic, SOPClassUID)
);

CREATE TABLE CubeDICOMEntity (
    DICOMEntityID INT NOT NULL,
    AETitle VARCHAR(16),
    Port INT,
    Description VARCHAR(64),
    StudyCompleteMsg INT,
    AllowQueryRetrieve INT,
    IsDefault INT,
    InactiveInterval INT,
    StudyCompleteQueue VARCHAR(128),
    Active INT,
    PRIMARY KEY (DICOMEntityID)
);

CREATE TABLE server (
    `Server ID` INT NOT NULL,
    Description VARCHAR(64),
    Hostname VARCHAR(64),
    Port INT,
    `AE Title` VARCHAR(16),
    CStoreOut INT,
    PRIMARY KEY (`Server ID`)
);
