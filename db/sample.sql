-- Sample archive: two patients with one study each. The first study has two series of
-- images, one of an excluded SOP class (Basic Text SR) and one grayscale presentation state.

INSERT INTO patient VALUES
    (1, 'P001', 'Brown^Bob', 'M', '19720901'),
    (2, 'P002', 'Adams^Anna', 'F', '19600214');

INSERT INTO study VALUES
    ('1.2.3.1.1', 1, 'A1001', 'CT', '1', 'General Hospital', 'Smith^Carl', 'CT Chest', '20140307', '091500'),
    ('1.2.3.2.1', 2, 'A2001', 'MR', '2', 'General Hospital', 'Jones^Dana', 'MR Head', '20150612', '140000');

INSERT INTO series VALUES
    ('1.2.3.1.1.1', '1.2.3.1.1', '1', 'Axial', '20140307', '093015', 'CT'),
    ('1.2.3.1.1.2', '1.2.3.1.1', '2', 'Coronal', '20140307', '094500', 'CT');

INSERT INTO image VALUES
    ('1.2.3.1.1.1.1', '1.2.3.1.1', '1.2.3.1.1.1', '1.2.840.10008.5.1.4.1.1.2', '1', '0\\0\\0', '1\\0\\0\\0\\1\\0'),
    ('1.2.3.1.1.1.2', '1.2.3.1.1', '1.2.3.1.1.1', '1.2.840.10008.5.1.4.1.1.2', '2', '0\\0\\5', '1\\0\\0\\0\\1\\0'),
    ('1.2.3.1.1.2.1', '1.2.3.1.1', '1.2.3.1.1.2', '1.2.840.10008.5.1.4.1.1.2', '1', '0\\0\\0', '1\\0\\0\\0\\0\\-1'),
    ('1.2.3.1.1.2.2', '1.2.3.1.1', '1.2.3.1.1.2', '1.2.840.10008.5.1.4.1.1.88.11', '2', '', ''),
    ('1.2.3.1.1.2.3', '1.2.3.1.1', '1.2.3.1.1.2', '1.2.840.10008.5.1.4.1.1.11.1', '3', '', '');

INSERT INTO mapviewersopclassomit VALUES
    ('RALNEZOView', '1.2.840.10008.5.1.4.1.1.88.11'),
    ('OtherView', '1.2.840.10008.5.1.4.1.1.2');

INSERT INTO CubeDICOMEntity VALUES
    (1, 'VIEWER_SCP', 11112, 'Viewer store', 1, 1, 1, 20000, 'studycomplete', 1),
    (2, 'VIEWER_QR', 11113, 'Viewer query', 0, 1, 0, 15000, '', 1),
    (3, 'OLD_SCP', 11114, 'Retired store', 1, 0, 0, 15000, '', 0);

INSERT INTO server VALUES
    (1, 'Archive', 'archive.example.org', 104, 'ARCHIVE', 1),
    (2, 'Workstation', 'ws1.example.org', 104, 'WS1', 0);
